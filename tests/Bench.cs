using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using DradaRia;

namespace DradaRia.Tests
{
    /// <summary>
    /// A socat pseudo-terminal pair: TboxCom opens PortA, the stand-in box or a raw port PortB.
    /// </summary>
    public class Bench : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "tbox-" + Guid.NewGuid().ToString("N"));
        private readonly Process socat;
        public readonly string PortA;
        public readonly string PortB;
        public readonly TboxCom tBox = new TboxCom(new SerialPort());
        public readonly List<ConnectionErrorSts> statuses = new List<ConnectionErrorSts>();
        public readonly List<TboxParameters> parameters = new List<TboxParameters>();
        public TboxStandIn.TboxStandIn box;
        public Action handleCom;

        public Bench()
        {
            handleCom = () => tBox.HandleCom();
            Directory.CreateDirectory(folder);
            PortA = Path.Combine(folder, "tbox0");
            PortB = Path.Combine(folder, "box1");
            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + PortA + " pty,raw,echo=0,link=" + PortB) { UseShellExecute = false });
            Until(() => File.Exists(PortA) && File.Exists(PortB));
            tBox.NewConnectionSts += (sender, status) => statuses.Add(status);
            tBox.NewParameters += (sender, parameter) => parameters.Add(parameter);
        }

        /// <summary>
        /// Starts the stand-in box on PortB, unless it runs, and opens TboxCom on PortA, then polls both until
        /// the whole parameter load is done (the time zone is its last reply).
        /// </summary>
        public void Connect(AlvatecProduct product = AlvatecProduct.TBox, byte model = 41)
        {
            if (box == null)
            {
                StartBox(product, model);
            }
            Xunit.Assert.Equal(0, tBox.OpenPort(PortA, 115200));
            Xunit.Assert.True(Until(() => parameters.Contains(TboxParameters.TimeZone)));
        }

        public void StartBox(AlvatecProduct product = AlvatecProduct.TBox, byte model = 41)
        {
            box = new TboxStandIn.TboxStandIn(PortB, product, model);
        }

        /// <summary>
        /// Polls TboxCom (handleCom) and, when there is one, the box, until done is true or 3 s pass.
        /// </summary>
        public bool Until(Func<bool> done, bool boxAnswers = true)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(3);

            while (!done())
            {
                if (DateTime.UtcNow > end)
                {
                    return false;
                }
                handleCom();
                if (boxAnswers && (box != null))
                {
                    box.Poll();
                }
                Thread.Sleep(1);
            }
            return true;
        }

        public void Dispose()
        {
            socat.Kill();
            socat.WaitForExit();
            Directory.Delete(folder, true);
        }
    }
}
