namespace BrasaLin
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.txtPrint = new System.Windows.Forms.TextBox();
            this.cmdPrint = new System.Windows.Forms.Button();
            this.chkPrinter = new System.Windows.Forms.CheckBox();
            this.cmdDisableAllInputs = new System.Windows.Forms.Button();
            this.cmdEnableAllInputs = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbRs232AuxEventProtocol = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbSyncOutPulseSrc = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbTimePrecision = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cmbTimePrecision2 = new System.Windows.Forms.ComboBox();
            this.chkAutoTmEnabled = new System.Windows.Forms.CheckBox();
            this.grbAutoTmSettings = new System.Windows.Forms.GroupBox();
            this.grbAutoTmInputs = new System.Windows.Forms.GroupBox();
            this.grbAutoTmLimits = new System.Windows.Forms.GroupBox();
            this.cmdSaveAutoTm = new System.Windows.Forms.Button();
            this.cmdTestMledRadio = new System.Windows.Forms.Button();
            this.cmdClearMledRadio = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.cmbRadioGroup = new System.Windows.Forms.ComboBox();
            this.chkRadioSwitchLocked = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cmbDispFormat = new System.Windows.Forms.ComboBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.flowLayoutPanel1.SuspendLayout();
            this.grbAutoTmSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Controls.Add(this.label1);
            this.flowLayoutPanel1.Controls.Add(this.txtPrint);
            this.flowLayoutPanel1.Controls.Add(this.cmdPrint);
            this.flowLayoutPanel1.Controls.Add(this.chkPrinter);
            this.flowLayoutPanel1.Controls.Add(this.cmdDisableAllInputs);
            this.flowLayoutPanel1.Controls.Add(this.cmdEnableAllInputs);
            this.flowLayoutPanel1.Controls.Add(this.label2);
            this.flowLayoutPanel1.Controls.Add(this.cmbRs232AuxEventProtocol);
            this.flowLayoutPanel1.Controls.Add(this.label3);
            this.flowLayoutPanel1.Controls.Add(this.cmbSyncOutPulseSrc);
            this.flowLayoutPanel1.Controls.Add(this.label4);
            this.flowLayoutPanel1.Controls.Add(this.cmbTimePrecision);
            this.flowLayoutPanel1.Controls.Add(this.label5);
            this.flowLayoutPanel1.Controls.Add(this.cmbTimePrecision2);
            this.flowLayoutPanel1.Controls.Add(this.chkAutoTmEnabled);
            this.flowLayoutPanel1.Controls.Add(this.grbAutoTmSettings);
            this.flowLayoutPanel1.Controls.Add(this.grbAutoTmInputs);
            this.flowLayoutPanel1.Controls.Add(this.grbAutoTmLimits);
            this.flowLayoutPanel1.Controls.Add(this.cmdSaveAutoTm);
            this.flowLayoutPanel1.Controls.Add(this.cmdTestMledRadio);
            this.flowLayoutPanel1.Controls.Add(this.cmdClearMledRadio);
            this.flowLayoutPanel1.Controls.Add(this.label7);
            this.flowLayoutPanel1.Controls.Add(this.cmbRadioGroup);
            this.flowLayoutPanel1.Controls.Add(this.chkRadioSwitchLocked);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Name = "label1";
            this.label1.Text = "Text to print";
            // 
            // txtPrint
            // 
            this.txtPrint.Name = "txtPrint";
            // 
            // cmdPrint
            // 
            this.cmdPrint.AutoSize = true;
            this.cmdPrint.Name = "cmdPrint";
            this.cmdPrint.Text = "Print";
            this.cmdPrint.Click += new System.EventHandler(this.cmdPrint_Click);
            // 
            // chkPrinter
            // 
            this.chkPrinter.AutoSize = true;
            this.chkPrinter.Name = "chkPrinter";
            this.chkPrinter.Text = "Printer";
            this.chkPrinter.CheckedChanged += new System.EventHandler(this.chkPrinter_CheckedChanged);
            // 
            // cmdDisableAllInputs
            // 
            this.cmdDisableAllInputs.AutoSize = true;
            this.cmdDisableAllInputs.Name = "cmdDisableAllInputs";
            this.cmdDisableAllInputs.Text = "Disable all inputs";
            this.cmdDisableAllInputs.Click += new System.EventHandler(this.cmdDisableAllInputs_Click);
            // 
            // cmdEnableAllInputs
            // 
            this.cmdEnableAllInputs.AutoSize = true;
            this.cmdEnableAllInputs.Name = "cmdEnableAllInputs";
            this.cmdEnableAllInputs.Text = "Enable all inputs";
            this.cmdEnableAllInputs.Click += new System.EventHandler(this.cmdEnableAllInputs_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Name = "label2";
            this.label2.Text = "RS232 aux event protocol";
            // 
            // cmbRs232AuxEventProtocol
            // 
            this.cmbRs232AuxEventProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRs232AuxEventProtocol.Items.AddRange(new object[] {"None", "Alvatec", "Thcom08", "Alge", "Seiko", "DisplayTag", "DisplayAlge", "Printer"});
            this.cmbRs232AuxEventProtocol.Name = "cmbRs232AuxEventProtocol";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Name = "label3";
            this.label3.Text = "Sync-out pulse source";
            // 
            // cmbSyncOutPulseSrc
            // 
            this.cmbSyncOutPulseSrc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSyncOutPulseSrc.Items.AddRange(new object[] {"Source 0", "Source 1", "Source 2", "Source 3"});
            this.cmbSyncOutPulseSrc.Name = "cmbSyncOutPulseSrc";
            this.cmbSyncOutPulseSrc.SelectedIndexChanged += new System.EventHandler(this.cmbSyncOutPulseSrc_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Name = "label4";
            this.label4.Text = "Time precision";
            // 
            // cmbTimePrecision
            // 
            this.cmbTimePrecision.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTimePrecision.Items.AddRange(new object[] {"1 s", "1/10 s", "1/100 s", "1/1000 s", "1/10000 s", "1/100000 s"});
            this.cmbTimePrecision.Name = "cmbTimePrecision";
            this.cmbTimePrecision.SelectedIndexChanged += new System.EventHandler(this.cmbTimePrecision_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Name = "label5";
            this.label5.Text = "Displayed result precision";
            // 
            // cmbTimePrecision2
            // 
            this.cmbTimePrecision2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTimePrecision2.Items.AddRange(new object[] {"1 s", "1/10 s", "1/100 s", "1/1000 s", "1/10000 s", "1/100000 s"});
            this.cmbTimePrecision2.Name = "cmbTimePrecision2";
            this.cmbTimePrecision2.SelectedIndexChanged += new System.EventHandler(this.cmbTimePrecision2_SelectedIndexChanged);
            // 
            // chkAutoTmEnabled
            // 
            this.chkAutoTmEnabled.AutoSize = true;
            this.chkAutoTmEnabled.Name = "chkAutoTmEnabled";
            this.chkAutoTmEnabled.Text = "Auto timing";
            this.chkAutoTmEnabled.CheckedChanged += new System.EventHandler(this.chkAutoTmEnabled_CheckedChanged);
            // 
            // grbAutoTmSettings
            // 
            this.grbAutoTmSettings.Size = new System.Drawing.Size(200, 80);
            this.grbAutoTmSettings.Enabled = false;
            this.grbAutoTmSettings.Controls.Add(this.label6);
            this.grbAutoTmSettings.Controls.Add(this.cmbDispFormat);
            this.grbAutoTmSettings.Name = "grbAutoTmSettings";
            this.grbAutoTmSettings.Text = "Auto timing settings";
            // 
            // grbAutoTmInputs
            // 
            this.grbAutoTmInputs.Size = new System.Drawing.Size(200, 80);
            this.grbAutoTmInputs.Enabled = false;
            this.grbAutoTmInputs.Name = "grbAutoTmInputs";
            this.grbAutoTmInputs.Text = "Auto timing inputs";
            // 
            // grbAutoTmLimits
            // 
            this.grbAutoTmLimits.Size = new System.Drawing.Size(200, 80);
            this.grbAutoTmLimits.Enabled = false;
            this.grbAutoTmLimits.Name = "grbAutoTmLimits";
            this.grbAutoTmLimits.Text = "Auto timing limits";
            // 
            // cmdSaveAutoTm
            // 
            this.cmdSaveAutoTm.AutoSize = true;
            this.cmdSaveAutoTm.Enabled = false;
            this.cmdSaveAutoTm.Name = "cmdSaveAutoTm";
            this.cmdSaveAutoTm.Text = "Save auto timing";
            // 
            // cmdTestMledRadio
            // 
            this.cmdTestMledRadio.AutoSize = true;
            this.cmdTestMledRadio.Name = "cmdTestMledRadio";
            this.cmdTestMledRadio.Text = "Test MLED radio";
            this.cmdTestMledRadio.Click += new System.EventHandler(this.cmdTestMledRadio_Click);
            // 
            // cmdClearMledRadio
            // 
            this.cmdClearMledRadio.AutoSize = true;
            this.cmdClearMledRadio.Name = "cmdClearMledRadio";
            this.cmdClearMledRadio.Text = "Clear MLED radio";
            this.cmdClearMledRadio.Click += new System.EventHandler(this.cmdClearMledRadio_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Name = "label7";
            this.label7.Text = "Radio group";
            // 
            // cmbRadioGroup
            // 
            this.cmbRadioGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRadioGroup.Items.AddRange(new object[] {"0", "1", "2", "3", "4", "5", "6", "7"});
            this.cmbRadioGroup.Name = "cmbRadioGroup";
            this.cmbRadioGroup.SelectedIndexChanged += new System.EventHandler(this.cmbRadioGroup_SelectedIndexChanged);
            // 
            // chkRadioSwitchLocked
            // 
            this.chkRadioSwitchLocked.AutoSize = true;
            this.chkRadioSwitchLocked.Name = "chkRadioSwitchLocked";
            this.chkRadioSwitchLocked.Text = "Radio switch locked";
            this.chkRadioSwitchLocked.CheckedChanged += new System.EventHandler(this.chkRadioSwitchLocked_CheckedChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 22);
            this.label6.Name = "label6";
            this.label6.Text = "Display format";
            // 
            // cmbDispFormat
            // 
            this.cmbDispFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDispFormat.Location = new System.Drawing.Point(6, 40);
            this.cmbDispFormat.Name = "cmbDispFormat";
            this.cmbDispFormat.SelectedIndexChanged += new System.EventHandler(this.cmbDispFormat_SelectedIndexChanged);
            // 
            // timer1
            // 
            this.timer1.Interval = 20;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(680, 400);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "Form1";
            this.Text = "BrasaLin";
            this.grbAutoTmSettings.ResumeLayout(false);
            this.grbAutoTmSettings.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtPrint;
        private System.Windows.Forms.Button cmdPrint;
        private System.Windows.Forms.CheckBox chkPrinter;
        private System.Windows.Forms.Button cmdDisableAllInputs;
        private System.Windows.Forms.Button cmdEnableAllInputs;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cmbRs232AuxEventProtocol;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cmbSyncOutPulseSrc;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cmbTimePrecision;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cmbTimePrecision2;
        private System.Windows.Forms.CheckBox chkAutoTmEnabled;
        private System.Windows.Forms.GroupBox grbAutoTmSettings;
        private System.Windows.Forms.GroupBox grbAutoTmInputs;
        private System.Windows.Forms.GroupBox grbAutoTmLimits;
        private System.Windows.Forms.Button cmdSaveAutoTm;
        private System.Windows.Forms.Button cmdTestMledRadio;
        private System.Windows.Forms.Button cmdClearMledRadio;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox cmbRadioGroup;
        private System.Windows.Forms.CheckBox chkRadioSwitchLocked;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox cmbDispFormat;
        private System.Windows.Forms.Timer timer1;
    }
}
