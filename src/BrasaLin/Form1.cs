/*
 * Shows a window for a device reached over a serial port, through a TboxCom object the constructor
 * creates on a new SerialPort. The constructor subscribes to the connection-status and parameter
 * events, opens the port at 115200 baud, puts the result in the window title and starts a timer
 * whose ticks let TboxCom process communication. Parameter events copy device values into controls
 * while refreshing is set. Control handlers send the user's changes to the device. Some combo
 * handlers also reset choices that the device model or the auto timing setting does not allow.
 */
using System;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;
using DradaRia;
using Microsoft.Win32;

namespace BrasaLin
{
    public partial class Form1 : Form
    {
        private TboxCom tBox;
        /// <summary>
        /// True only while tBox_NewParameters writes into controls, so their change handlers can
        /// tell device updates from user edits.
        /// </summary>
        private bool refreshing;
        /// <summary>
        /// Kept only to build the window title in ShowState.
        /// </summary>
        private string portName;

        public Form1(string portName)
        {
            InitializeComponent();
            this.portName = portName;
            tBox = new TboxCom(new SerialPort());
            tBox.NewConnectionSts += tBox_NewConnectionSts;
            tBox.NewParameters += tBox_NewParameters;
            // OpenPort's -1 and -2 get messages. Any other result leaves the state empty, so the
            // title is just "BrasaLin" and the port name.
            switch (tBox.OpenPort(portName, 115200))
            {
                case -1:
                    ShowState("connection impossible");
                    break;
                case -2:
                    ShowState("port name invalid");
                    break;
                default:
                    ShowState("");
                    break;
            }
            // Started even when opening failed, so the timer keeps calling HandleCom either way.
            timer1.Start();
        }

        private void ShowState(string state)
        {
            // For port "COM3" and state "port name invalid", the title becomes "BrasaLin COM3 port
            // name invalid".
            Text = "BrasaLin " + portName + " " + state;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // The form calls HandleCom only from here.
            tBox.HandleCom();
        }

        private void tBox_NewConnectionSts(object sender, ConnectionErrorSts status)
        {
            // The title shows the status value's enum name.
            ShowState(status.ToString());
        }

        /// <summary>
        /// Mirrors the settings whose handlers test refreshing, so that nothing is sent back.
        /// </summary>
        private void tBox_NewParameters(object sender, TboxParameters parameter)
        {
            refreshing = true;
            switch (parameter)
            {
                case TboxParameters.AutoTmCtrl:
                    chkAutoTmEnabled.Checked = (tBox.paramAutoTmCtrl == 1);
                    break;
                case TboxParameters.RadioChn:
                    cmbRadioGroup.SelectedIndex = tBox.paramRadioChn;
                    break;
                case TboxParameters.RadioCtrl:
                    chkRadioSwitchLocked.Checked = (tBox.paramRadioCtrl == 1);
                    break;
            }
            refreshing = false;
        }

        private void cmdPrint_Click(object sender, EventArgs e)
        {
            tBox.printLine(txtPrint.Text);
        }

        private void chkPrinter_CheckedChanged(object sender, EventArgs e)
        {
            tBox.setPrinterCtrl(this.chkPrinter.Checked);
        }

        private void cmdDisableAllInputs_Click(object sender, EventArgs e)
        {
            tBox.disableAllInputs();
        }

        private void cmdEnableAllInputs_Click(object sender, EventArgs e)
        {
            tBox.enableAllInputs();
        }

        private void cmbSyncOutPulseSrc_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Only TBox products are restricted. Model 41 allows index 2 or higher only with aux
            // event protocol index 3 or 4; other TBox models allow only 0 or 1. For example, on
            // model 41 with protocol index 1, picking 2 resets the choice to 0, and that reset
            // raises this handler again with the allowed value.
            if( tBox.deviceInfo.productId == AlvatecProduct.TBox )
            {
                if( tBox.deviceInfo.model == 41 )
                {
                    if ((cmbSyncOutPulseSrc.SelectedIndex >= 2 ) &&
                        ((cmbRs232AuxEventProtocol.SelectedIndex != 3) &&
                         (cmbRs232AuxEventProtocol.SelectedIndex != 4)))
                    {
                        cmbSyncOutPulseSrc.SelectedIndex = 0;                            
                    }
                }
                else
                {
                    if( cmbSyncOutPulseSrc.SelectedIndex > 1 )
                    {
                        cmbSyncOutPulseSrc.SelectedIndex = 0;
                    }
                }
            }
        }

        private void chkAutoTmEnabled_CheckedChanged(object sender, EventArgs e)
        {
            // During a refresh nothing is sent, but the enabling and coloring below still run, so
            // the form matches the mirrored value.
            if( refreshing == false )
            {
                // Turning this on sends 0x80 and turning it off sends 0x00. The incoming value
                // ticks the box only when it equals 1.
                if( chkAutoTmEnabled.Checked )
                    tBox.setAutoTmCtrl( 0x80 ); 
                else
                    tBox.setAutoTmCtrl( 0x00 ); 
            }                               
            // Auto timing turns its limit, input and settings groups and its save button on or off
            // together, and shows the checkbox in red when on.
            grbAutoTmLimits.Enabled = chkAutoTmEnabled.Checked;
            grbAutoTmInputs.Enabled = chkAutoTmEnabled.Checked;
            grbAutoTmSettings.Enabled = chkAutoTmEnabled.Checked;
            cmdSaveAutoTm.Enabled = chkAutoTmEnabled.Checked;

            if( chkAutoTmEnabled.Checked )
                chkAutoTmEnabled.ForeColor = Color.Red;
            else
                chkAutoTmEnabled.ForeColor = Color.Black;
        }
                                 
        private void cmbTimePrecision_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With auto timing on, precision is capped at index 3. Picking 5 resets the choice to
            // 3.
            if( ( cmbTimePrecision.SelectedIndex > 3 ) && ( this.chkAutoTmEnabled.Checked == true ) )
            {
                cmbTimePrecision.SelectedIndex = 3;
            }
            // Each precision combo copies its index into the other. The copying stops because
            // ComboBox raises SelectedIndexChanged only when the index actually changes.
            cmbTimePrecision2.SelectedIndex = this.cmbTimePrecision.SelectedIndex;    
        }

        private void cmbTimePrecision2_SelectedIndexChanged(object sender, EventArgs e)
        {
            cmbTimePrecision.SelectedIndex = this.cmbTimePrecision2.SelectedIndex; 
        }

        private void cmdTestMledRadio_Click(object sender, EventArgs e)
        {
            tBox.sendMledRadioText("TEST");        
        }

        private void cmdClearMledRadio_Click(object sender, EventArgs e)
        {
            tBox.sendMledRadioText("        "); 
        }

        private void cmbRadioGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (refreshing == false)
            {
                tBox.setRadioChn((byte)cmbRadioGroup.SelectedIndex);
            }
        }

        private void cmbDispFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void chkRadioSwitchLocked_CheckedChanged(object sender, EventArgs e)
        {
            if (refreshing == false)
            {
                // A locked switch sends 1 and an unlocked one sends 0. This matches the mirror,
                // which ticks the box when the value equals 1.
                tBox.setRadioCtrl((byte)(chkRadioSwitchLocked.Checked ? 1 : 0));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
