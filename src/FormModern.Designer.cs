using System.Drawing;
using System.Windows.Forms;
using PP_COM_Wrapper;

namespace PSoC_Programmer
{
    partial class FormModern
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelView = new Panel();
            this.menuStrip = new MenuStrip();
            this.miFile = new ToolStripMenuItem("&File");
            this.miOpen = new ToolStripMenuItem("&Open...");
            this.miRecentFiles = new ToolStripMenuItem("&Recent Files");
            this.miExit = new ToolStripMenuItem("E&xit");
            this.miView = new ToolStripMenuItem("&View");
            this.x_miToolBarShow = new ToolStripMenuItem("&Tool Bar");
            this.x_miStatusBarShow = new ToolStripMenuItem("&Status Bar");
            this.x_miViewClassic = new ToolStripMenuItem("&Classic");
            this.x_miViewModern = new ToolStripMenuItem("&Modern");
            this.x_miViewSimple = new ToolStripMenuItem("S&imple");
            this.miHelp = new ToolStripMenuItem("&Help");
            this.miHelpTopics = new ToolStripMenuItem("&Help");
            this.miDocuments = new ToolStripMenuItem("&Documents...");
            this.miAbout = new ToolStripMenuItem("&About...");
            this.x_ToolStrip = new ToolStrip();
            this.tbOpen = new ToolStripButton("Open");
            this.tbProgram = new ToolStripButton("Program");
            this.tbVerify = new ToolStripButton("Verify");
            this.tbRead = new ToolStripButton("Read");
            this.tbReadToHex = new ToolStripButton("Read to HEX");
            this.tbEraseAll = new ToolStripButton("Erase All");
            this.tbEraseBlock = new ToolStripButton("Erase Block");
            this.tbChecksum = new ToolStripButton("Checksum");
            this.tbCustomChecksum = new ToolStripButton("Custom Checksum");
            this.tbPatch = new ToolStripButton("Patch");
            this.tbAbort = new ToolStripButton("Abort");
            this.tbTogglePower = new ToolStripButton("Power");
            this.tbUpgradeFirmware = new ToolStripButton("Upgrade Firmware");
            this.tbOptions = new ToolStripButton("Options");
            this.x_StatusStrip = new StatusStrip();
            this.x_ProgressBar = new ToolStripProgressBar();
            this.tsTime = new ToolStripStatusLabel();
            this.x_tsConnected = new ToolStripStatusLabel();
            this.x_tsPower = new ToolStripStatusLabel();
            this.x_tsStatus = new ToolStripStatusLabel();
            this.tabControl = new TabControl();
            this.tabProgramming = new TabPage("Programming");
            this.lblPort = new Label();
            this.cbPort = new ComboBox();
            this.btnConnect = new Button();
            this.lblFamily = new Label();
            this.x_FamilyList = new ComboBox();
            this.lblDevice = new Label();
            this.x_DeviceList = new ComboBox();
            this.gbProtocol = new GroupBox();
            this.rbJTAG = new RadioButton();
            this.rbSWD = new RadioButton();
            this.rbISSP = new RadioButton();
            this.rbI2C = new RadioButton();
            this.gbVoltage = new GroupBox();
            this.rb50V = new RadioButton();
            this.rb33V = new RadioButton();
            this.rb25V = new RadioButton();
            this.rb18V = new RadioButton();
            this.lblClock = new Label();
            this.cbClock = new ComboBox();
            this.lblConnector = new Label();
            this.cbConnector = new ComboBox();
            this.gbAcquire = new GroupBox();
            this.x_AcquireReset = new RadioButton();
            this.x_AcquirePowerCycle = new RadioButton();
            this.x_AcquirePowerDetect = new RadioButton();
            this.x_AcquireSoftReset = new RadioButton();
            this.x_VerificationOption = new CheckBox();
            this.cbAutoDetection = new CheckBox();
            this.lblBlock = new Label();
            this.numBlock = new NumericUpDown();
            this.lblBank = new Label();
            this.numBank = new NumericUpDown();
            this.lblHexFile = new Label();
            this.lblPower = new Label();
            this.lblVoltage = new Label();
            this.tabMemory = new TabPage("Memory");
            this.btnMemFromHex = new Button();
            this.btnMemFromDevice = new Button();
            this.lbMemories = new ListBox();
            this.tabJtag = new TabPage("JTAG");
            this.pnlJtag = new Panel();
            this.btnJtagEnumerate = new Button();
            this.btnJtagLoad = new Button();
            this.btnJtagSave = new Button();
            this.jtagBus = new JTAG_BUS_CONTROL.JTAG_BUS();
            this.XViewLog = new ViewLogData();
            this.x_PopupMenu = new ContextMenuStrip(this.components);
            this.x_pmiClear = new ToolStripMenuItem("Clear");
            this.x_pmiCopy = new ToolStripMenuItem("Copy");
            this.x_pmiSave = new ToolStripMenuItem("Save");
            this.x_pmiSaveAs = new ToolStripMenuItem("Save As...");
            this.panelView.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.SuspendLayout();
            //
            // menuStrip
            //
            this.miFile.DropDownItems.AddRange(new ToolStripItem[] { this.miOpen, this.miRecentFiles, new ToolStripSeparator(), this.miExit });
            this.miView.DropDownItems.AddRange(new ToolStripItem[] { this.x_miToolBarShow, this.x_miStatusBarShow, new ToolStripSeparator(), this.x_miViewClassic, this.x_miViewModern, this.x_miViewSimple });
            this.miHelp.DropDownItems.AddRange(new ToolStripItem[] { this.miHelpTopics, this.miDocuments, new ToolStripSeparator(), this.miAbout });
            this.menuStrip.Items.AddRange(new ToolStripItem[] { this.miFile, this.miView, this.miHelp });
            //
            // x_ToolStrip
            //
            this.x_ToolStrip.Items.AddRange(new ToolStripItem[] {
            this.tbOpen, new ToolStripSeparator(), this.tbProgram, this.tbVerify, this.tbRead, this.tbReadToHex, this.tbEraseAll, this.tbEraseBlock,
            this.tbChecksum, this.tbCustomChecksum, this.tbPatch, this.tbAbort, new ToolStripSeparator(), this.tbTogglePower, this.tbUpgradeFirmware, this.tbOptions });
            this.tbTogglePower.CheckOnClick = false;
            //
            // x_StatusStrip
            //
            this.x_ProgressBar.Size = new Size(150, 16);
            this.tsTime.Spring = true;
            this.tsTime.TextAlign = ContentAlignment.MiddleLeft;
            this.x_tsConnected.AutoSize = false;
            this.x_tsConnected.Size = new Size(120, 17);
            this.x_tsPower.AutoSize = false;
            this.x_tsPower.Size = new Size(100, 17);
            this.x_tsStatus.AutoSize = false;
            this.x_tsStatus.Size = new Size(80, 17);
            this.x_StatusStrip.Items.AddRange(new ToolStripItem[] { this.x_ProgressBar, this.tsTime, this.x_tsConnected, this.x_tsPower, this.x_tsStatus });
            //
            // tabProgramming
            //
            this.lblPort.Text = "Port";
            this.lblPort.Location = new Point(8, 11);
            this.lblPort.AutoSize = true;
            this.cbPort.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbPort.Location = new Point(70, 8);
            this.cbPort.Size = new Size(140, 21);
            this.btnConnect.Text = "Connect";
            this.btnConnect.Location = new Point(215, 7);
            this.btnConnect.Size = new Size(75, 23);
            this.lblFamily.Text = "Family";
            this.lblFamily.Location = new Point(8, 39);
            this.lblFamily.AutoSize = true;
            this.x_FamilyList.DropDownStyle = ComboBoxStyle.DropDownList;
            this.x_FamilyList.Location = new Point(70, 36);
            this.x_FamilyList.Size = new Size(220, 21);
            this.lblDevice.Text = "Device";
            this.lblDevice.Location = new Point(8, 67);
            this.lblDevice.AutoSize = true;
            this.x_DeviceList.DropDownStyle = ComboBoxStyle.DropDownList;
            this.x_DeviceList.Location = new Point(70, 64);
            this.x_DeviceList.Size = new Size(220, 21);
            this.gbProtocol.Text = "Protocol";
            this.gbProtocol.Location = new Point(8, 92);
            this.gbProtocol.Size = new Size(282, 44);
            this.gbProtocol.Controls.AddRange(new Control[] { this.rbJTAG, this.rbSWD, this.rbISSP, this.rbI2C });
            this.gbVoltage.Text = "Voltage";
            this.gbVoltage.Location = new Point(8, 140);
            this.gbVoltage.Size = new Size(282, 44);
            this.gbVoltage.Controls.AddRange(new Control[] { this.rb50V, this.rb33V, this.rb25V, this.rb18V });
            this.SetRadio(this.rbJTAG, "JTAG", enumInterfaces.JTAG, 8, 18);
            this.SetRadio(this.rbSWD, "SWD", enumInterfaces.SWD, 75, 18);
            this.SetRadio(this.rbISSP, "ISSP", enumInterfaces.ISSP, 142, 18);
            this.SetRadio(this.rbI2C, "I2C", enumInterfaces.I2C, 209, 18);
            this.SetRadio(this.rb50V, "5.0 V", enumVoltages.VOLT_50V, 8, 18);
            this.SetRadio(this.rb33V, "3.3 V", enumVoltages.VOLT_33V, 75, 18);
            this.SetRadio(this.rb25V, "2.5 V", enumVoltages.VOLT_25V, 142, 18);
            this.SetRadio(this.rb18V, "1.8 V", enumVoltages.VOLT_18V, 209, 18);
            this.lblClock.Text = "Clock";
            this.lblClock.Location = new Point(8, 191);
            this.lblClock.AutoSize = true;
            this.cbClock.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbClock.Location = new Point(70, 188);
            this.cbClock.Size = new Size(100, 21);
            this.lblConnector.Text = "Connector";
            this.lblConnector.Location = new Point(175, 191);
            this.lblConnector.AutoSize = true;
            this.cbConnector.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbConnector.Items.AddRange(new object[] { "5p", "10p" });
            this.cbConnector.Location = new Point(235, 188);
            this.cbConnector.Size = new Size(55, 21);
            this.gbAcquire.Text = "Acquire Mode";
            this.gbAcquire.Location = new Point(8, 216);
            this.gbAcquire.Size = new Size(282, 66);
            this.gbAcquire.Controls.AddRange(new Control[] { this.x_AcquireReset, this.x_AcquirePowerCycle, this.x_AcquirePowerDetect, this.x_AcquireSoftReset });
            this.SetRadio(this.x_AcquireReset, "Reset", "Reset", 8, 18);
            this.SetRadio(this.x_AcquirePowerCycle, "Power Cycle", "Power", 142, 18);
            this.SetRadio(this.x_AcquirePowerDetect, "Power Detect", "PowerDetect", 8, 40);
            this.SetRadio(this.x_AcquireSoftReset, "Soft Reset", "SoftReset", 142, 40);
            this.x_AcquirePowerCycle.Width = this.x_AcquirePowerDetect.Width = this.x_AcquireSoftReset.Width = 120;
            this.x_VerificationOption.Text = "Verification";
            this.x_VerificationOption.Location = new Point(8, 288);
            this.x_VerificationOption.AutoSize = true;
            this.cbAutoDetection.Text = "Auto chip detection";
            this.cbAutoDetection.Location = new Point(142, 288);
            this.cbAutoDetection.AutoSize = true;
            this.lblBlock.Text = "Erase block";
            this.lblBlock.Location = new Point(8, 317);
            this.lblBlock.AutoSize = true;
            this.numBlock.Location = new Point(90, 314);
            this.numBlock.Size = new Size(60, 20);
            this.numBlock.Maximum = 255;
            this.lblBank.Text = "bank";
            this.lblBank.Location = new Point(158, 317);
            this.lblBank.AutoSize = true;
            this.numBank.Location = new Point(195, 314);
            this.numBank.Size = new Size(60, 20);
            this.numBank.Maximum = 255;
            this.lblHexFile.Text = "HEX file: none";
            this.lblHexFile.Location = new Point(8, 344);
            this.lblHexFile.Size = new Size(282, 20);
            this.lblPower.Location = new Point(8, 368);
            this.lblPower.Size = new Size(140, 20);
            this.lblVoltage.Location = new Point(150, 368);
            this.lblVoltage.Size = new Size(140, 20);
            this.tabProgramming.Controls.AddRange(new Control[] {
            this.lblPort, this.cbPort, this.btnConnect, this.lblFamily, this.x_FamilyList, this.lblDevice, this.x_DeviceList, this.gbProtocol, this.gbVoltage,
            this.lblClock, this.cbClock, this.lblConnector, this.cbConnector, this.gbAcquire, this.x_VerificationOption, this.cbAutoDetection,
            this.lblBlock, this.numBlock, this.lblBank, this.numBank, this.lblHexFile, this.lblPower, this.lblVoltage });
            //
            // tabMemory
            //
            this.btnMemFromHex.Text = "From HEX";
            this.btnMemFromHex.Location = new Point(8, 8);
            this.btnMemFromHex.Size = new Size(100, 23);
            this.btnMemFromDevice.Text = "From Device";
            this.btnMemFromDevice.Location = new Point(116, 8);
            this.btnMemFromDevice.Size = new Size(100, 23);
            this.lbMemories.Location = new Point(8, 40);
            this.lbMemories.Size = new Size(282, 300);
            this.tabMemory.Controls.AddRange(new Control[] { this.btnMemFromHex, this.btnMemFromDevice, this.lbMemories });
            //
            // tabJtag
            //
            this.btnJtagEnumerate.Text = "Enumerate";
            this.btnJtagEnumerate.Location = new Point(8, 8);
            this.btnJtagEnumerate.Size = new Size(85, 23);
            this.btnJtagLoad.Text = "Load...";
            this.btnJtagLoad.Location = new Point(101, 8);
            this.btnJtagLoad.Size = new Size(85, 23);
            this.btnJtagSave.Text = "Save...";
            this.btnJtagSave.Location = new Point(194, 8);
            this.btnJtagSave.Size = new Size(85, 23);
            this.jtagBus.Location = new Point(8, 40);
            this.jtagBus.Size = new Size(282, 300);
            this.pnlJtag.Dock = DockStyle.Fill;
            this.pnlJtag.Controls.AddRange(new Control[] { this.btnJtagEnumerate, this.btnJtagLoad, this.btnJtagSave, this.jtagBus });
            this.tabJtag.Controls.Add(this.pnlJtag);
            //
            // tabControl
            //
            this.tabControl.Dock = DockStyle.Left;
            this.tabControl.Width = 310;
            this.tabControl.Controls.AddRange(new Control[] { this.tabProgramming, this.tabMemory, this.tabJtag });
            //
            // XViewLog
            //
            this.x_PopupMenu.Items.AddRange(new ToolStripItem[] { this.x_pmiClear, this.x_pmiCopy, this.x_pmiSave, this.x_pmiSaveAs });
            this.XViewLog.Dock = DockStyle.Fill;
            this.XViewLog.ContextMenuStrip = this.x_PopupMenu;
            //
            // panelView
            //
            this.panelView.Dock = DockStyle.Fill;
            this.panelView.Controls.AddRange(new Control[] { this.XViewLog, this.tabControl, this.x_ToolStrip, this.menuStrip, this.x_StatusStrip });
            //
            // FormModern
            //
            this.ClientSize = new Size(1050, 600);
            this.Controls.Add(this.panelView);
            this.Name = "FormModern";
            this.Text = "FormModern";
            this.tabControl.ResumeLayout(false);
            this.panelView.ResumeLayout(false);
            this.panelView.PerformLayout();
            this.ResumeLayout(false);
        }

        private MenuStrip menuStrip;
        private ToolStripMenuItem miFile;
        private ToolStripMenuItem miOpen;
        private ToolStripMenuItem miRecentFiles;
        private ToolStripMenuItem miExit;
        private ToolStripMenuItem miView;
        private ToolStripMenuItem miHelp;
        private ToolStripMenuItem miHelpTopics;
        private ToolStripMenuItem miDocuments;
        private ToolStripMenuItem miAbout;
        private ToolStripButton tbOpen;
        private ToolStripButton tbProgram;
        private ToolStripButton tbVerify;
        private ToolStripButton tbRead;
        private ToolStripButton tbReadToHex;
        private ToolStripButton tbEraseAll;
        private ToolStripButton tbEraseBlock;
        private ToolStripButton tbChecksum;
        private ToolStripButton tbCustomChecksum;
        private ToolStripButton tbPatch;
        private ToolStripButton tbAbort;
        private ToolStripButton tbTogglePower;
        private ToolStripButton tbUpgradeFirmware;
        private ToolStripButton tbOptions;
        private ToolStripStatusLabel tsTime;
        private TabControl tabControl;
        private TabPage tabProgramming;
        private Label lblPort;
        private ComboBox cbPort;
        private Button btnConnect;
        private Label lblFamily;
        private Label lblDevice;
        private GroupBox gbProtocol;
        private RadioButton rbJTAG;
        private RadioButton rbSWD;
        private RadioButton rbISSP;
        private RadioButton rbI2C;
        private GroupBox gbVoltage;
        private RadioButton rb50V;
        private RadioButton rb33V;
        private RadioButton rb25V;
        private RadioButton rb18V;
        private Label lblClock;
        private ComboBox cbClock;
        private Label lblConnector;
        private ComboBox cbConnector;
        private GroupBox gbAcquire;
        private CheckBox cbAutoDetection;
        private Label lblBlock;
        private NumericUpDown numBlock;
        private Label lblBank;
        private NumericUpDown numBank;
        private Label lblHexFile;
        private Label lblPower;
        private Label lblVoltage;
        private TabPage tabMemory;
        private Button btnMemFromHex;
        private Button btnMemFromDevice;
        private ListBox lbMemories;
        private TabPage tabJtag;
        private Panel pnlJtag;
        private Button btnJtagEnumerate;
        private Button btnJtagLoad;
        private Button btnJtagSave;
        public JTAG_BUS_CONTROL.JTAG_BUS jtagBus;
    }
}
