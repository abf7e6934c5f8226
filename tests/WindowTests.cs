using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AlvatecUart;
using BrasaLin;
using Xunit;

namespace DradaRia.Tests
{
    [CollectionDefinition("Window", DisableParallelization = true)]
    public class WindowCollection
    {
    }

    /// <summary>
    /// Form1 as Program starts it, against the stand-in box, driven by its controls' names. Show
    /// returns once the box has been asked for the time zone, the last read of the load.
    /// </summary>
    [Collection("Window")]
    public class WindowTests
    {
        private static Form1 Show(Bench bench, byte model = 41)
        {
            bench.handleCom = Application.DoEvents;
            if (bench.box == null)
            {
                bench.StartBox(AlvatecProduct.TBox, model);
            }
            Form1 form = new Form1(bench.PortA);
            form.Show();
            Assert.True(bench.Until(() => bench.box.received.Any(frame => frame.Data[0] == 3 && frame.Data[1] == 31)));
            return form;
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        private static void AssertHolds(Bench bench, byte paramId, params byte[] value)
        {
            byte[] held = null;
            Assert.True(bench.Until(() => bench.box.parameters.TryGetValue(paramId, out held) && held.SequenceEqual(value)));
        }

        private static Frame Sent(Bench bench, byte messageId, Action act)
        {
            int seen = bench.box.received.Count;
            act();
            Assert.True(bench.Until(() => bench.box.received.Skip(seen).Any(frame => frame.Data[0] == messageId)));
            return bench.box.received.Skip(seen).First(frame => frame.Data[0] == messageId);
        }

        [Fact]
        public void TheTitleShowsThePortAndTheConnectionState()
        {
            using (Bench bench = new Bench())
            using (Form1 form = Show(bench))
            using (Form1 noName = new Form1(""))
            using (Form1 noPort = new Form1("/nonexistent/tty0"))
            {
                Assert.Contains(bench.PortA + " NoError", form.Text);
                Assert.Contains("port name invalid", noName.Text);
                Assert.Contains("connection impossible", noPort.Text);
            }
        }

        [Fact]
        public void PrintALineOf32CharactersAtMost()
        {
            using (Bench bench = new Bench())
            using (Form1 form = Show(bench))
            {
                TextBox text = Find<TextBox>(form, "txtPrint");
                Button print = Find<Button>(form, "cmdPrint");
                Frame frame = Sent(bench, 13, () =>
                {
                    text.Text = new string('x', 33);
                    print.PerformClick();
                    text.Text = "Start list";
                    print.PerformClick();
                });

                Assert.Equal("\0Start list\0", Encoding.ASCII.GetString(frame.Data, 1, frame.Length - 1));
            }
        }

        [Fact]
        public void PrinterOnAndOff()
        {
            using (Bench bench = new Bench())
            using (Form1 form = Show(bench))
            {
                CheckBox printer = Find<CheckBox>(form, "chkPrinter");

                printer.Checked = true;
                AssertHolds(bench, 15, 1);
                printer.Checked = false;
                AssertHolds(bench, 15, 0);
            }
        }

        [Fact]
        public void DisableAndEnableAllInputs()
        {
            using (Bench bench = new Bench())
            using (Form1 form = Show(bench))
            {
                Find<Button>(form, "cmdDisableAllInputs").PerformClick();
                AssertHolds(bench, 46, 0x0F, 0x0F);
                Find<Button>(form, "cmdEnableAllInputs").PerformClick();
                AssertHolds(bench, 46, 0, 0);
            }
        }

        [Fact]
        public void AutoTimingOnAndOff()
        {
            using (Bench bench = new Bench())
            using (Form1 form = Show(bench))
            {
                CheckBox autoTiming = Find<CheckBox>(form, "chkAutoTmEnabled");
                string[] enabledWithIt = { "grbAutoTmSettings", "grbAutoTmInputs", "grbAutoTmLimits", "cmdSaveAutoTm" };
                Assert.All(enabledWithIt, name => Assert.False(Find<Control>(form, name).Enabled));

                autoTiming.Checked = true;
                AssertHolds(bench, 81, 0x80);
                Assert.All(enabledWithIt, name => Assert.True(Find<Control>(form, name).Enabled));
                Assert.Equal(Color.Red, autoTiming.ForeColor);

                autoTiming.Checked = false;
                AssertHolds(bench, 81, 0x00);
                Assert.All(enabledWithIt, name => Assert.False(Find<Control>(form, name).Enabled));
                Assert.Equal(Color.Black, autoTiming.ForeColor);
            }
        }

        [Fact]
        public void TimePrecisionCombosStayInStepAndAutoTimingCapsThemAt3()
        {
            using (Form1 form = new Form1(""))
            {
                ComboBox precision = Find<ComboBox>(form, "cmbTimePrecision");
                ComboBox precision2 = Find<ComboBox>(form, "cmbTimePrecision2");

                precision.SelectedIndex = 5;
                Assert.Equal(5, precision2.SelectedIndex);
                Find<CheckBox>(form, "chkAutoTmEnabled").Checked = true;
                precision2.SelectedIndex = 4;
                Assert.Equal(3, precision.SelectedIndex);
                Assert.Equal(3, precision2.SelectedIndex);
            }
        }

        [Theory]
        [InlineData(41, 0, 2, 0)]
        [InlineData(41, 3, 2, 2)]
        [InlineData(41, 4, 3, 3)]
        [InlineData(40, 3, 2, 0)]
        [InlineData(40, 0, 1, 1)]
        public void SyncOutPulseSourceStaysWithinWhatTheBoxAllows(byte model, int auxProtocol, int source, int kept)
        {
            using (Bench bench = new Bench())
            using (Form1 form = Show(bench, model))
            {
                ComboBox pulseSource = Find<ComboBox>(form, "cmbSyncOutPulseSrc");

                Find<ComboBox>(form, "cmbRs232AuxEventProtocol").SelectedIndex = auxProtocol;
                pulseSource.SelectedIndex = source;
                Assert.Equal(kept, pulseSource.SelectedIndex);
            }
        }

        [Fact]
        public void MledRadioTestAndClear()
        {
            using (Bench bench = new Bench())
            using (Form1 form = Show(bench))
            {
                Frame test = Sent(bench, 42, Find<Button>(form, "cmdTestMledRadio").PerformClick);
                Frame clear = Sent(bench, 42, Find<Button>(form, "cmdClearMledRadio").PerformClick);

                Assert.Equal("TEST", Encoding.ASCII.GetString(test.Data, 6, test.Data[5]));
                Assert.Equal("        ", Encoding.ASCII.GetString(clear.Data, 6, clear.Data[5]));
            }
        }

        [Fact]
        public void RadioGroupAndRadioSwitchLocked()
        {
            using (Bench bench = new Bench())
            using (Form1 form = Show(bench))
            {
                CheckBox locked = Find<CheckBox>(form, "chkRadioSwitchLocked");

                Find<ComboBox>(form, "cmbRadioGroup").SelectedIndex = 5;
                AssertHolds(bench, 17, 5);
                locked.Checked = true;
                AssertHolds(bench, 18, 1);
                locked.Checked = false;
                AssertHolds(bench, 18, 0);
            }
        }

        [Fact]
        public void TheBoxSettingsShowAtConnectionWithoutBeingWrittenBack()
        {
            using (Bench bench = new Bench())
            {
                bench.StartBox();
                bench.box.parameters[81] = new byte[] { 0x80 };
                bench.box.parameters[17] = new byte[] { 6 };
                bench.box.parameters[18] = new byte[] { 1 };

                using (Form1 form = Show(bench))
                {
                    Assert.True(Find<CheckBox>(form, "chkAutoTmEnabled").Checked);
                    Assert.Equal(6, Find<ComboBox>(form, "cmbRadioGroup").SelectedIndex);
                    Assert.True(Find<CheckBox>(form, "chkRadioSwitchLocked").Checked);
                    Assert.DoesNotContain(bench.box.received, frame => frame.Data[0] == 2);
                }
            }
        }
    }
}
