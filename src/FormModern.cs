/*
 * Builds the modern view's settings controls and passes each user change on to the document as an
 * act* call. The act* overrides at the end go the other way: they write the document's state into
 * the same controls, which raises those controls' change events again. Most change handlers
 * forward only while doc.IsDocActive() returns false, and radio buttons forward only the one that
 * turns on. Toolbar and menu clicks are forwarded without that guard.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PP_COM_Wrapper;
using ProgrammerLibrary;
using ProgrammerLibrary.MemDescriptors;

namespace PSoC_Programmer
{
    /// <summary>
    /// The modern view: tool bar, settings tabs, the log and the status bar. Its controls' events
    /// go to doc; the document's actions come back through the act* members.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class FormModern : FormView
    {
        public FormModern()
        {
            InitializeComponent();
            // Names this view to the document as the modern one.
            viewName = enumViews.MODERN;
            // Code that works on the base class's x_PortList acts on this view's port combo box.
            x_PortList = cbPort;
            // The items are the boxed enum values themselves, so SelectedItem casts straight back
            // to enumFrequencies at the clock handler, and actSetClockSpeed can select an item by
            // value.
            cbClock.Items.AddRange(Enum.GetValues(typeof(enumFrequencies)).Cast<object>().ToArray());

            x_tsConnected.Paint += tsConnected_Paint;
            x_tsPower.Paint += tsPower_Paint;
            x_tsStatus.Paint += tsStatus_Paint;
            XViewLog.ItemSelectionChanged += logView_SelectionChanged;
            XViewLog.KeyDown += logView_KeyDown;
            XViewLog.ColumnWidthChanged += XViewLog_ColumnWidthChanged;
            x_PopupMenu.Opening += popupMenuLog_Opening;
            x_pmiClear.Click += pmiClear_Click;
            x_pmiCopy.Click += pmiCopy_Click;
            x_pmiSave.Click += pmiSave_Click;
            x_pmiSaveAs.Click += pmiSaveAs_Click;

            miOpen.Click += delegate { doc.actFileLoad(); };
            tbOpen.Click += delegate { doc.actFileLoad(); };
            miExit.Click += delegate { doc.actExit(); };
            // Passes the state the item should take next; the document decides and shows it, and
            // the item's Checked is not changed here.
            x_miToolBarShow.Click += delegate { doc.actToolBarShow(!x_miToolBarShow.Checked); };
            x_miStatusBarShow.Click += delegate { doc.actStatusBarShow(!x_miStatusBarShow.Checked); };
            x_miViewClassic.Click += delegate { doc.actSetView(enumViews.CLASSIC); };
            x_miViewModern.Click += delegate { doc.actSetView(enumViews.MODERN); };
            x_miViewSimple.Click += delegate { doc.actSetView(enumViews.SIMPLE); };
            miHelpTopics.Click += delegate { doc.actHelp(); };
            miDocuments.Click += delegate { doc.actDocumentsLoad(); };
            miAbout.Click += delegate { doc.actAboutBox(); };

            tbProgram.Click += delegate { doc.actProgram(); };
            tbVerify.Click += delegate { doc.actVerify(); };
            tbRead.Click += delegate { doc.actRead(); };
            tbReadToHex.Click += delegate { doc.actReadToHexDialog(); };
            tbEraseAll.Click += delegate { doc.actEraseAll(); };
            // The numeric fields hold decimals; the casts drop any fraction before the block and
            // bank reach the document.
            tbEraseBlock.Click += delegate { doc.actEraseBlock((int)numBlock.Value, (int)numBank.Value); };
            tbChecksum.Click += delegate { doc.actChecksum(); };
            tbCustomChecksum.Click += delegate { doc.actCustomChecksum(); };
            tbPatch.Click += delegate { doc.actPatch(); };
            tbAbort.Click += delegate { doc.actAbort(); };
            tbTogglePower.Click += delegate { doc.actTogglePower(); };
            tbUpgradeFirmware.Click += delegate { doc.actUpgradeFirmware(); };
            tbOptions.Click += delegate { doc.actProgrammerOptions(); };
            btnMemFromHex.Click += delegate { doc.actScanMemListFromHex(); };
            btnMemFromDevice.Click += delegate { doc.actScanMemListFromDevice(); };

            btnConnect.Click += btnConnect_Click;
            // The index test skips the event raised when the selection is cleared to -1, so an
            // empty port name is never sent.
            cbPort.SelectedIndexChanged += delegate { if (!doc.IsDocActive() && cbPort.SelectedIndex >= 0) doc.actSetActivePort(cbPort.Text); };
            x_FamilyList.SelectedIndexChanged += delegate { if (!doc.IsDocActive() && x_FamilyList.SelectedIndex >= 0) doc.actSetActiveFamily(x_FamilyList.Text); };
            x_DeviceList.SelectedIndexChanged += delegate { if (!doc.IsDocActive() && x_DeviceList.SelectedIndex >= 0) doc.actSetActiveDevice(x_DeviceList.Text); };
            cbClock.SelectedIndexChanged += delegate { if (!doc.IsDocActive() && cbClock.SelectedIndex >= 0) doc.actSetClockSpeed((enumFrequencies)cbClock.SelectedItem); };
            // The connector travels as a list index, and actSetProtocolConnector selects it again
            // by that same index.
            cbConnector.SelectedIndexChanged += delegate { if (!doc.IsDocActive() && cbConnector.SelectedIndex >= 0) doc.actSetProtocolConnector(cbConnector.SelectedIndex); };
            x_VerificationOption.CheckedChanged += delegate { if (!doc.IsDocActive()) doc.actSetVerificationOption(x_VerificationOption.Checked); };
            cbAutoDetection.CheckedChanged += delegate { if (!doc.IsDocActive()) doc.actSetAutoChipDetectionOption(cbAutoDetection.Checked); };
            // Every control in these group boxes must be a RadioButton, or the foreach cast
            // throws. Each Tag must hold the type its handler casts to: enumInterfaces here,
            // enumVoltages for voltage, and a string for the acquire modes.
            foreach (RadioButton rb in gbProtocol.Controls)
                rb.CheckedChanged += delegate (object sender, EventArgs e) { if (Chosen(sender)) doc.actSetProtocol((enumInterfaces)((Control)sender).Tag); };
            foreach (RadioButton rb in gbVoltage.Controls)
                rb.CheckedChanged += delegate (object sender, EventArgs e) { if (Chosen(sender)) doc.actSetVoltageSource((enumVoltages)((Control)sender).Tag); };
            foreach (RadioButton rb in gbAcquire.Controls)
                rb.CheckedChanged += delegate (object sender, EventArgs e) { if (Chosen(sender)) doc.actSetAcquireMode((string)((Control)sender).Tag); };

            // Only the enumeration is started here; the device IDs returned through the out
            // parameter are not used.
            btnJtagEnumerate.Click += delegate { string[] ids; doc.actJtagEnumerateDevices(out ids); };
            btnJtagLoad.Click += btnJtagLoad_Click;
            btnJtagSave.Click += btnJtagSave_Click;
            // The chosen device index goes to the document together with the chain's current IR
            // and DR lengths.
            jtagBus.ActiveDeviceSelected += delegate (int device) { doc.actJtagSetBusConfig(device, jtagBus.IrLengths, jtagBus.DrLengths); };
        }

        /// <summary>
        /// Sets a radio button's caption, its Tag (the value its CheckedChanged handler casts and
        /// sends), its position and a fixed 65 by 20 size.
        /// </summary>
        private void SetRadio(RadioButton rb, string text, object tag, int x, int y)
        {
            rb.Text = text;
            rb.Tag = tag;
            rb.Location = new Point(x, y);
            rb.Size = new Size(65, 20);
        }

        /// <summary>
        /// A radio button the user has just checked.
        /// </summary>
        private bool Chosen(object sender)
        {
            // False while the document is active, so a button checked through Check by an act*
            // call is not sent back to the document.
            return !doc.IsDocActive() && ((RadioButton)sender).Checked;
        }

        /// <summary>
        /// Checks the one button whose Tag equals the value and unchecks all the others. Boxed
        /// enums are equal only when both type and value match; when no Tag matches, every button
        /// ends up unchecked.
        /// </summary>
        private static void Check(Control group, object tag)
        {
            foreach (RadioButton rb in group.Controls)
                rb.Checked = rb.Tag.Equals(tag);
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            // One button both connects and disconnects. With no port selected (index -1), it
            // reconnects to the name the document already holds.
            if (doc.IsPortOpened())
                doc.actDisconnectPort();
            else
                doc.actSetActivePort(cbPort.SelectedIndex >= 0 ? cbPort.Text : doc.GetPortName());
        }

        private void XViewLog_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            // Only widths changed while the document is inactive are cached, so widths set during
            // its own updates are not stored again.
            if (!doc.IsDocActive())
                doc.CacheColumnWidth(e.ColumnIndex, XViewLog.Columns[e.ColumnIndex].Width);
        }

        private void btnJtagLoad_Click(object sender, EventArgs e)
        {
            // The dialog is owned by the form that holds panelView, and the using block disposes
            // it after it closes, whether or not a file was chosen.
            using (OpenFileDialog dialog = new OpenFileDialog { Title = "Load JTAG chain", Filter = "JTAG chain (*.jtag)|*.jtag|All files (*.*)|*.*" })
                if (dialog.ShowDialog(this.panelView.FindForm()) == DialogResult.OK)
                    doc.actJtagLoadConfig(dialog.FileName);
        }

        private void btnJtagSave_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog { Title = "Save JTAG chain", Filter = "JTAG chain (*.jtag)|*.jtag|All files (*.*)|*.*" })
                if (dialog.ShowDialog(this.panelView.FindForm()) == DialogResult.OK)
                    doc.actJtagSaveConfig(dialog.FileName);
        }

        #region IActions for this view's controls

        /// <summary>
        /// Both protocol setters only move the radio selection; neither calls the document.
        /// </summary>
        public override void actSetProtocolOnly(enumInterfaces protocol) { Check(gbProtocol, protocol); }
        public override void actSetProtocol(enumInterfaces protocol) { actSetProtocolOnly(protocol); }
        public override void actSetVoltageSource(enumVoltages source) { Check(gbVoltage, source); }
        public override void actSetClockSpeed(enumFrequencies clock) { cbClock.SelectedItem = clock; }
        public override void actSetProtocolConnector(int connector) { cbConnector.SelectedIndex = connector; }
        public override void actSetAutoChipDetectionOption(bool state) { cbAutoDetection.Checked = state; }
        public override void actSetPower(bool state) { tbTogglePower.Checked = state; }
        public override void actShowPowerStatus(string status) { lblPower.Text = "Power: " + status; }
        /// <summary>
        /// The voltage arrives in millivolts: 3300 becomes 3.3 and is shown as "Target: 3.30 V". An
        /// invalid reading blanks the label.
        /// </summary>
        public override void actShowVoltageValue(int voltage, bool valid) { lblVoltage.Text = valid ? string.Format("Target: {0:0.00} V", voltage / 1000.0) : string.Empty; }
        public override void actShowExecutionTime(int time) { tsTime.Text = string.Format("Last operation: {0} ms", time); }
        /// <summary>
        /// A number that is a HexReadType member is shown by its name; any other number prints as
        /// digits.
        /// </summary>
        public override void actSetReadToolTip(int readType) { tbReadToHex.ToolTipText = "Read to HEX: " + (HexReadType)readType; }
        /// <summary>
        /// Any nonzero status counts as connected and turns the button into Disconnect.
        /// </summary>
        public override void actEventConnectionStatus(int status) { btnConnect.Text = status != 0 ? "Disconnect" : "Connect"; }

        public override void actSetHexFile(string hexFile)
        {
            // The label shows only the file name; the path before it is dropped.
            lblHexFile.Text = "HEX file: " + Path.GetFileName(hexFile);
        }

        /// <summary>
        /// The three lists are read in parallel by index, so the truncated-name and time lists need
        /// at least as many entries as hexFileList, or indexing throws. The menu is cleared first
        /// and then rebuilt in list order.
        /// </summary>
        public override void actUpdateGUIHexFileList(List<string> hexFileList, List<string> truncatedHexFileList, List<string> modifiedTimeList)
        {
            miRecentFiles.DropDownItems.Clear();
            for (int i = 0; i < hexFileList.Count; i++)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(truncatedHexFileList[i]);
                // The full path is kept in Tag; the click handler sends it, not the truncated
                // caption, to the document.
                item.Tag = hexFileList[i];
                item.ToolTipText = hexFileList[i] + "\r\n" + modifiedTimeList[i];
                item.Click += delegate (object sender, EventArgs e) { doc.actSetHexFile((string)((ToolStripItem)sender).Tag); };
                miRecentFiles.DropDownItems.Add(item);
            }
        }

        /// <summary>
        /// Replaces the whole list. The tab caption shows whether the entries came from the HEX
        /// file or from the device.
        /// </summary>
        public override void actSetMemList(List<CyMemBase> memTypesList, bool isScannedFromHex, bool selectDefaults)
        {
            lbMemories.Items.Clear();
            lbMemories.Items.AddRange(memTypesList.Cast<object>().ToArray());
            tabMemory.Text = isScannedFromHex ? "Memory (HEX)" : "Memory (device)";
            // The first entry is selected only when the caller asks for defaults and the list is
            // not empty; otherwise no item is selected.
            if (selectDefaults && lbMemories.Items.Count > 0)
                lbMemories.SelectedIndex = 0;
        }

        public override void actEnableTogglePower(bool state) { tbTogglePower.Enabled = state; }
        public override void actEnableUpgradeFirmware(bool state) { tbUpgradeFirmware.Enabled = state; }
        public override void actEnableProgram(bool state) { tbProgram.Enabled = state; }
        public override void actEnableRead(bool state) { tbRead.Enabled = state; }
        public override void actEnableReadToHex(bool state) { tbReadToHex.Enabled = state; }
        public override void actEnableChecksum(bool state) { tbChecksum.Enabled = state; }
        public override void actEnableVerify(bool state) { tbVerify.Enabled = state; }
        public override void actEnableEraseAll(bool state) { tbEraseAll.Enabled = state; }
        /// <summary>
        /// One flag enables the Erase Block button together with both of its block and bank fields.
        /// </summary>
        public override void actEnableEraseBlock(bool state) { tbEraseBlock.Enabled = numBlock.Enabled = numBank.Enabled = state; }
        public override void actEnableCustomChecksum(bool state) { tbCustomChecksum.Enabled = state; }
        public override void actEnablePatch(bool state) { tbPatch.Enabled = state; }
        public override void actEnableAbort(bool state) { tbAbort.Enabled = state; }
        /// <summary>
        /// The toolbar button and the menu item that open a file are enabled together.
        /// </summary>
        public override void actEnableFileLoad(bool state) { tbOpen.Enabled = miOpen.Enabled = state; }
        public override void actEnableRecentFileList(bool state) { miRecentFiles.Enabled = state; }
        public override void actEnableConnect(bool state) { btnConnect.Enabled = state; }
        public override void actEnableProtocol(bool state) { gbProtocol.Enabled = state; }
        public override void actEnableVoltage(bool state) { gbVoltage.Enabled = state; }
        public override void actEnableSWD(bool state) { rbSWD.Enabled = state; }
        public override void actEnableJTAG(bool state) { rbJTAG.Enabled = state; }
        public override void actEnableISSP(bool state) { rbISSP.Enabled = state; }
        public override void actEnableI2C(bool state) { rbI2C.Enabled = state; }
        public override void actEnable50V(bool state) { rb50V.Enabled = state; }
        public override void actEnable33V(bool state) { rb33V.Enabled = state; }
        public override void actEnable25V(bool state) { rb25V.Enabled = state; }
        public override void actEnable18V(bool state) { rb18V.Enabled = state; }
        public override void actEnableJtagTab(bool state) { pnlJtag.Enabled = state; }
        public override void actEnableClock(bool state) { cbClock.Enabled = state; }
        public override void actEnableConnector(bool state) { cbConnector.Enabled = state; }
        public override void actEnableMemoryTree(bool state) { lbMemories.Enabled = state; }
        public override void actEnableMemoryLoadFromHex(bool state) { btnMemFromHex.Enabled = state; }
        public override void actEnableMemoryScanDevice(bool state) { btnMemFromDevice.Enabled = state; }
        public override void actEnableProgrammerOptions(bool state) { tbOptions.Enabled = state; }
        public override void actEnableAcquireModes(bool state) { gbAcquire.Enabled = state; }
        public override void actEnableVerificationOption(bool state) { x_VerificationOption.Enabled = state; }
        public override void actEnableAutoChipDetectionOption(bool state) { cbAutoDetection.Enabled = state; }

        #endregion
    }
}
