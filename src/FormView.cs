/*
 * Base Windows Forms view that implements IView and IActions with default behaviour, so a derived
 * view only overrides the actions its own layout supports. The document is attached through SetDoc
 * and drives the view by calling act* methods. Methods that touch the shared protected controls
 * (port, family and device lists, acquire-mode radios, log grid, tool and status strips) act only
 * once a derived class has assigned those fields, and otherwise return quietly; the rest are empty
 * or return a failure code. In the other direction, the log-grid, context-menu and status-label
 * handlers read from the document or call back into it. Status labels are owner-painted from the
 * document's status flags, and log rows are turned into padded, tab-separated text for copying and
 * saving.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ProgrammerLibrary;
using PP_COM_Wrapper;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PSoC_Programmer
{
	/// <summary>
	/// Kept out of COM type export even though the project references a COM wrapper.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class FormView : Form, IView, IActions
	{
		#region Control Fields
		/// <summary>
		/// Log grid shared by the log actions, the context-menu handlers and GetFormattedLog; it is
		/// null unless a derived view creates it, and every log action checks for that first.
		/// </summary>
		protected ViewLogData XViewLog;
		/// <summary>
		/// Typed as ListControl so a derived view may use either a ComboBox or a ListBox; the port
		/// methods branch on the runtime type, and any other ListControl gets no item changes.
		/// </summary>
		protected ListControl x_PortList;

		protected ComboBox x_FamilyList;
		protected ComboBox x_DeviceList;

		protected StatusStrip x_StatusStrip;
        protected ToolStripProgressBar x_ProgressBar;
        protected ToolStripStatusLabel x_tsConnected;
        protected ToolStripStatusLabel x_tsPower;
        protected ToolStripStatusLabel x_tsStatus;

        protected RadioButton x_AcquirePowerCycle;
        protected RadioButton x_AcquireReset;
        protected RadioButton x_AcquireSoftReset;
		protected RadioButton x_AcquirePowerDetect;

		protected CheckBox x_VerificationOption;

        protected ContextMenuStrip x_PopupMenu;
        protected ToolStripMenuItem x_pmiClear;
        protected ToolStripMenuItem x_pmiCopy;
        protected ToolStripMenuItem x_pmiSave;
        protected ToolStripMenuItem x_pmiSaveAs;

        protected ToolStrip x_ToolStrip;
        protected ToolStripMenuItem x_miToolBarShow;
        protected ToolStripMenuItem x_miStatusBarShow;

		protected ToolStripMenuItem x_miViewClassic;
		protected ToolStripMenuItem x_miViewModern;
		protected ToolStripMenuItem x_miViewSimple;

		#endregion
		/// <summary>
		/// Set only through SetDoc; IsViewActive, the paint handlers and the menu handlers
		/// dereference it, so SetDoc must run before any of them.
		/// </summary>
		protected IDocument doc;
		protected enumViews viewName = enumViews.NONE;

		/// <summary>
		/// Never assigned in this class, so a derived view must create it before ConnectViewToForm
		/// is called.
		/// </summary>
		protected Panel panelView;

		private IContainer components;

		public FormView()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			// Only managed disposal (disposing true) releases the designer container;
			// finalizer-path calls skip it and go straight to the base.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.ClientSize = new Size(236, 165);
			this.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			this.Name = "FormView";
			this.Text = "FormView";
			this.ResumeLayout(false);
		}

		#region IView implementation

		/// <summary>
		/// Initializes IView class variables after Main Form gets defined
		/// </summary>
		/// <returns>Error</returns>
		public virtual int Initialize()
		{
			return 0;
		}

		public virtual int Finalize()
		{
			return 0;
		}

		public void SetDoc(IDocument doc)
		{
			this.doc = doc;
		}

		public bool IsViewActive()
		{
			// Both sides are cast to object so the test is reference identity: true only when the
			// document's active view is this very instance.
			return ((object)doc.GetActiveView() == (object)this);
		}

		public enumViews GetViewName()
		{
			return viewName;
		}

		/// <summary>
		/// Makes the view panel a child of the application form.
		/// </summary>
		/// <param name="container">Parent form.</param>
		public void ConnectViewToForm(Form container)
		{
			// Reparenting the panel moves all of the view's controls into the host form, while
			// this form itself stays unshown.
			panelView.Parent = container;
		}

		/// <summary>
		/// Gets the native instance of "this", so that casting is no more needed when using IView pattern.
		/// </summary>
		public Form GetNativeForm()
		{
			return this;
		}

		public virtual Size GetMinSize()
		{
			// Default lower bound for the host window, 400 by 120 pixels; derived views override
			// it when their layout needs more room.
			return new Size(400, 120);
		}
        
        public bool IsSizeable()
        {
            FormBorderStyle frmBorderStyle = this.GetNativeForm().FormBorderStyle;
            // Both resizable border styles count; fixed, dialog and borderless styles return
            // false.
            return ((frmBorderStyle == FormBorderStyle.Sizable) || (frmBorderStyle == FormBorderStyle.SizableToolWindow));
        }

        public void RepaintStatusBar()
        {
            if (x_StatusStrip == null)
                return;

            // Invalidating makes the owner-drawn labels repaint, which re-reads the document's
            // status flags in the *_Paint handlers below.
            x_StatusStrip.Invalidate();
        }
		#endregion

		#region IActions implementation

		public virtual void actLoadFamilyList(string[] list)
		{
            if (x_FamilyList == null)
                return;

            // Clearing first makes the combo mirror the new array exactly; an empty array leaves
            // it empty.
            x_FamilyList.Items.Clear();

            for (int i = list.GetLowerBound(0); i < list.GetLength(0); i++)
                x_FamilyList.Items.Add(list[i]);
		}

		public virtual void actLoadDeviceList(string[] list)
		{
            if (x_DeviceList == null)
                return;

			x_DeviceList.Items.Clear();
            for (int i = list.GetLowerBound(0); i < list.GetLength(0); i++)
                x_DeviceList.Items.Add(list[i]);
		}

		public virtual void actLoadPortList(string[] list)
		{
            if (x_PortList == null)
                return;
            
            // The branch picks the concrete Items collection, because ListControl itself exposes
            // none; both branches clear and refill the same way as the family list.
            if (x_PortList is ComboBox)
		    {
                ComboBox.ObjectCollection items = (x_PortList as ComboBox).Items;

                items.Clear();

                for (int i = list.GetLowerBound(0); i < list.GetLength(0); i++)
                    items.Add(list[i]);
		    }
            else if (x_PortList is ListBox)
            {
                ListBox.ObjectCollection items = (x_PortList as ListBox).Items;

                items.Clear();

                for (int i = list.GetLowerBound(0); i < list.GetLength(0); i++)
                    items.Add(list[i]);
            }
		}

		public virtual void actSetActiveFamily(string family)
		{
            if (x_FamilyList == null)
                return;

            // IndexOf returns -1 for a name not in the list, and assigning -1 clears the selection
            // rather than keeping the old one.
            int nIndex = x_FamilyList.Items.IndexOf(family);
            
            x_FamilyList.SelectedIndex = nIndex;
		}

		public virtual void actSetActiveDevice(string device)
		{
            if (x_DeviceList == null)
                return;

            int nIndex = x_DeviceList.Items.IndexOf(device);

			x_DeviceList.SelectedIndex = nIndex;
		}

		/// <summary>
		/// Returns 0 whether or not the port was found; a missing port only shows up as a cleared
		/// selection.
		/// </summary>
		public virtual int actSetActivePort(string port)
		{
            if (x_PortList == null)
                return -1;

            int nIndex = -1;
            
		    if (x_PortList is ComboBox)
		    {
                ComboBox.ObjectCollection items = (x_PortList as ComboBox).Items;
                nIndex = items.IndexOf(port);
            }
            else if (x_PortList is ListBox)
            {
                ListBox.ObjectCollection items = (x_PortList as ListBox).Items;
                nIndex = items.IndexOf(port);                
            }

            // A ListControl that is neither ComboBox nor ListBox keeps nIndex at -1, so its
            // selection is cleared.
            x_PortList.SelectedIndex = nIndex;

			return 0;
		}

		public virtual void actDisconnectPort()
		{
            if (x_PortList == null) 
                return;

			// This is the only action here that marshals to the UI thread, so it can be called
			// from a worker thread; the others assume they already run on it.
			if (x_PortList.InvokeRequired) 
			{
				x_PortList.Invoke(new MethodInvoker(delegate { x_PortList.SelectedIndex = -1; }));
			}
			else 
			{
				x_PortList.SelectedIndex = -1;
			}
		}

		/// <summary>
		/// The value is clamped to max before use. Maximum is written before Value so the new value
		/// never exceeds the old range; e.g. value 120 with max 100 sets Maximum 100 and Value 100.
		/// </summary>
		public virtual void actUpdateProgressBar(int value, int max)
		{
            if (x_ProgressBar == null) 
                return;

            value = (value <= max) ? value : max;
            x_ProgressBar.Maximum = max;
            x_ProgressBar.Value = value;
		}

		public void actSetLogData(string actions, string results, LogRowType rowType, bool showTime)
		{
            if (XViewLog == null) 
                return;

            // With showTime the actions text gets " at " and the current local time in long format
            // appended, e.g. "Program" becomes "Program at " followed by the clock time.
            if (showTime)
                actions = string.Format("{0} at {1}", actions, DateTime.Now.ToLongTimeString());

            // Each entry is a two-column row, actions then results, tagged with rowType;
            // FormatLogRow reads the same two columns back.
            XViewLog.InsertLogEntry(new string[] { actions, results }, rowType);
		}

        public virtual void actSetLogLink(string actions, string results)
		{
            if (XViewLog == null)
                return;

            XViewLog.InsertLogEntry(new string[] { actions, results }, LogRowType.LINK);
		}

        public virtual void actSetLogRange(string[][] rows)
        {
            if (XViewLog == null)
                return;

            XViewLog.InsertLogEntry(rows);
        }

		/// <summary>
		/// Appends without a duplicate check, so adding an existing name lists it twice.
		/// </summary>
		public virtual void actAddProgrammerToList(string progName)
		{
            if (x_PortList == null)
                return;
            
            if (x_PortList is ComboBox)
            {                
                ComboBox.ObjectCollection items = (x_PortList as ComboBox).Items;
                items.Add(progName);
            }
            else if (x_PortList is ListBox)
            {
                ListBox.ObjectCollection items = (x_PortList as ListBox).Items;
                items.Add(progName);
            }
        }

		/// <summary>
		/// IndexOf finds only the first match, so one call removes a single entry; an unknown name
		/// changes nothing.
		/// </summary>
		public virtual void actRemoveProgrammerFromList(string progName)
		{
            if (x_PortList == null)
                return;

            int nIndex = -1;            
            if (x_PortList is ComboBox)
            {
                ComboBox.ObjectCollection items = (x_PortList as ComboBox).Items;
                nIndex = items.IndexOf(progName);

			    if (nIndex != -1) 
			    {
                    items.RemoveAt(nIndex);
			    }
            }
            else if (x_PortList is ListBox)
            {
                ListBox.ObjectCollection items = (x_PortList as ListBox).Items;
                nIndex = items.IndexOf(progName);

                if (nIndex != -1)
                {
                    items.RemoveAt(nIndex);
                }
            }
		}

		/// <summary>
		/// Default accepts every voltage source; the voltage, protocol, clock and connector setters
		/// that follow do nothing until overridden.
		/// </summary>
		public virtual bool actCanApplyVoltageSource(enumVoltages source)
		{
            return true;
		}

		public virtual void actSetVoltageSource(enumVoltages source)
		{
		}

		public virtual void actSetProtocolOnly(enumInterfaces protocol)
		{
		}

		public virtual void actSetClockSpeed(enumFrequencies clock)
		{
		}

		public virtual void actSetProtocol(enumInterfaces protocol)
		{
		}

		public virtual void actSetProtocolConnector(int connector)
		{
		}

		/// <summary>
		/// All three of power-cycle, reset and power-detect must exist or nothing is checked; soft
		/// reset is optional.
		/// </summary>
		public virtual void actSetAcquireMode(string mode)
		{
            if (x_AcquirePowerCycle == null)
                return;
            if (x_AcquireReset == null)
                return;
            if (x_AcquirePowerDetect == null)
                return;

            // Mode strings match exactly and case-sensitively. Any unknown string, and "SoftReset"
            // when the soft-reset button is absent, falls back to power cycle; e.g. "reset"
            // selects power cycle, not reset.
            if (mode == "Reset")
            {
                x_AcquireReset.Checked = true;
            }
            else if (mode == "Power")
            {
                x_AcquirePowerCycle.Checked = true;
            }
            else if (mode == "PowerDetect")
            {
                x_AcquirePowerDetect.Checked = true;
            }
            else if (mode == "SoftReset" && x_AcquireSoftReset != null)
            {
                x_AcquireSoftReset.Checked = true;
            }
            else
            {
                x_AcquirePowerCycle.Checked = true;
            }    
		}

		public virtual void actSetVerificationOption(bool state)
		{
            if (x_VerificationOption == null)
                return;

            x_VerificationOption.Checked = state;
		}

		public virtual void actSetAutoChipDetectionOption(bool state)
		{
		}

		public virtual void actSetPower(bool state)
		{
		}

		/// <summary>
		/// -1 is the default failure result for actions a view does not support; the JTAG,
		/// programmer-option and hex-block methods below use the same value.
		/// </summary>
		public virtual int actTogglePower()
		{
			return -1;
		}

		#region File actions

		public virtual void actFileLoad()
		{
		}

		public virtual void actSetHexFile(string hexFile)
		{
		}

		public virtual void actUpdateGUIHexFileList(List<string> hexFileList, List<string> truncatedHexFileList, List<string> modifiedTimeList)
		{
		}		
		#endregion

		#region Action actions

		public virtual void actUpgradeFirmware()
		{
		}

		public virtual void actChecksum()
		{
		}

		public virtual void actRead()
		{
		}

		public virtual void actReadToHex(string fileName, HexReadType type)
		{
		}

		public virtual void actReadToHexDialog()
		{
		}

		public virtual void actScanMemListFromHex()
		{
		}

		public virtual void actScanMemListFromDevice()
		{
		}

		public virtual void actSetMemList(List<ProgrammerLibrary.MemDescriptors.CyMemBase> memTypesList, bool isScannedFromHex, bool selectDefaults)
		{
		}

		public virtual void actVerify()
		{
		}

		public virtual void actProgram()
		{
		}

		public virtual void actEraseAll()
		{
		}

		public virtual void actEraseBlock(int blockId, int bankId)
		{
		}

		public virtual int actSetCustomChecksumIsIncludeRanges (bool isIncludeRanges)
		{
		    return 0;
		}

		public virtual int actSetCustomChecksumMask (UInt32 mask)
		{
		    return 0;
		}
		
		public virtual int actSetCustomChecksumAddressRanges (List<UInt32[]> addressRanges)
		{
		    return 0;		
		}
		
		public virtual void actCustomChecksum()
		{
		}
		
		public virtual void actPatch()
		{
		}

		public virtual void actAbort()
		{
		}

		public virtual void actProgrammerOptions()
		{
		}
		#endregion

		#region Help actions

		public virtual void actHelp()
		{
		}

		public virtual void actDocumentsLoad()
		{
		}

		public virtual void actAboutBox()
		{
		}
		#endregion

		public virtual void actExit()
		{
		}

		#region View actions

		public virtual void actToolBarShow(bool state)
		{
            // With no menu item the method returns before touching the toolbar, so toolbar
            // visibility only follows state when both controls exist.
            if (x_miToolBarShow == null)
                return;

            x_miToolBarShow.Checked = state;

            if (x_ToolStrip == null)
                return;

		    x_ToolStrip.Visible = state;
		}

		public virtual void actStatusBarShow(bool state)
		{
            // Same rule as the toolbar: without the menu item the status strip keeps its current
            // visibility.
            if (x_miStatusBarShow == null)
                return;

            x_miStatusBarShow.Checked = state;

            if (x_StatusStrip == null)
                return;

		    x_StatusStrip.Visible = state;
		}
		
		public virtual void actSetView(enumViews view)
		{
            // All three view items are unchecked first so at most one ends up checked; NONE or any
            // value outside the switch leaves all unchecked.
            if (x_miViewClassic != null)
                x_miViewClassic.Checked = false;

            if (x_miViewModern != null)
                x_miViewModern.Checked = false;

            if (x_miViewSimple != null)
                x_miViewSimple.Checked = false;

			switch (view)
			{
				case enumViews.CLASSIC:
                    if (x_miViewClassic != null)
					    x_miViewClassic.Checked = true;
					break;

				case enumViews.MODERN:
                    if (x_miViewModern != null)
					    x_miViewModern.Checked = true;
					break;

                case enumViews.SIMPLE:
                    if (x_miViewSimple != null)
                        x_miViewSimple.Checked = true;
                    break;
            }
		}

		public virtual void actShowExecutionTime(int time)
		{
		}

        public virtual void actShowPowerStatus(string status)
        {
        }

        public virtual void actShowVoltageValue(int voltage, bool valid)
        {
        }

		#endregion

        #region JTAG actions

        public virtual void actJtagLoadConfig(string filePath)
        {
        }

        public virtual void actJtagSaveConfig(string filePath)
        {
        }

        public virtual int actJtagEnumerateDevices(out string[] jtagIDs)
        {
            // The out array is set to null on failure, so callers must test the -1 result before
            // using it.
            jtagIDs = null;
            return -1;
        }

        public virtual int actJtagSetBusConfig(int activeDevice, UInt16[] ir, UInt16[] dr)
        {
            return -1;
        }

        #endregion

		#region Programmer Options actions

        public virtual int actSetPartialProgram(bool value)
		{
            return -1;
		}

        public virtual int actSetEraseFlash(bool value)
		{
            return -1;
		}

        public virtual int actSetClearEEPROM(bool value)
		{
            return -1;
		}

        public virtual int actSetChipLock(bool value)
		{
            return -1;
		}

        public virtual void actSetReadToolTip(int readType)
        {
        }

		#endregion

		#region Log actions
        
        public virtual void actSetLogColumnWidth(int column, int width)
        {
            if (XViewLog == null)
                return;

            // Writes only when the width differs, so repeated calls cause no resize. Any
            // exception, such as a column index outside Columns, is swallowed and the width stays
            // as it was.
            try
            {
                if (XViewLog.Columns[column].Width != width)
                    XViewLog.Columns[column].Width = width;
            }
            catch
            {
            }
        }

        public virtual void actLogGridSetSelection(int[] rows)
        {
            if (XViewLog == null)
                return;

            // The old selection is cleared first so the grid ends up with exactly the given rows;
            // indices at or past Items.Count are skipped.
            XViewLog.SelectedIndices.Clear();
            for (int i = 0; i < rows.Length; i++)
                if (rows[i] < XViewLog.Items.Count)
                    XViewLog.Items[rows[i]].Selected = true;
        }

		public virtual void actLogGridClear()
		{
            if (XViewLog == null)
                return;

            XViewLog.Clear();
		}

		public virtual void actLogGridCopy(string str)
		{
		}

		public void actLogGridCopyAll()
		{
            // Unlike pmiCopy_Click this caches the whole log, not just the selection.
            doc.CacheGridLogData(GetFormattedLog(false));
		}

		public virtual void actLogGridSave(string str)
		{
		}

		public virtual void actLogGridSaveAs(string str)
		{
		}
		#endregion

		#region Enable actions

		public virtual void actEnableAcquireModes(bool state)
		{
		}

		public virtual void actEnableAcquireReset(bool state)
		{
            if (x_AcquireReset == null)
                return;

            x_AcquireReset.Enabled = state;
		}

		public virtual void actEnableAcquireSoftReset(bool state)
		{
            if (x_AcquireSoftReset == null)
                return;

            x_AcquireSoftReset.Enabled = state;
		}

		/// <summary>
		/// Offers the soft-reset acquire mode at all, or hides it.
		/// </summary>
		public virtual void actSetSoftResetEnabled(bool state)
		{
            if (x_AcquireSoftReset == null)
                return;

            x_AcquireSoftReset.Visible = state;
		}

		public virtual void actEnableAcquirePowerCycle(bool state)
		{
            if (x_AcquirePowerCycle == null)
                return;

            x_AcquirePowerCycle.Enabled = state;
		}

		public virtual void actEnableAcquirePowerDetect(bool state)
		{
            if (x_AcquirePowerDetect == null)
                return;

            x_AcquirePowerDetect.Enabled = state;
		}

        public virtual void actEnableTogglePower(bool state)
        {
        }

		public virtual void actEnableUpgradeFirmware(bool state)
		{
		}

		public virtual void actEnableProgram(bool state)
		{
		}

		public virtual void actEnableRead(bool state)
		{
		}

		public virtual void actEnableReadToHex(bool state)
		{
		}

		public virtual void actEnableChecksum(bool state)
		{
		}

		public virtual void actEnableVerify(bool state)
		{
		}

		public virtual void actEnableEraseAll(bool state)
		{
		}

        public virtual void actEnableEraseBlock(bool state)
        {
        }

        public virtual void actEnableCustomChecksum(bool state)
        {
        }
        
        public virtual void actEnablePatch(bool state)
        {
        }

        public virtual void actEnableVerificationOption(bool state)
		{
		}

		public virtual void actEnableAutoChipDetectionOption(bool state)
		{
		}

		public virtual void actEnableAbort(bool state)
		{
		}

        public virtual void actEnableFileLoad(bool state)
		{
		}

        public virtual void actEnableRecentFileList(bool state)
        {
        }
        
		public virtual void actEnableConnect(bool state)
		{
		}

		public virtual void actEnablePortList(bool state)
		{
            if (x_PortList == null)
                return;

            x_PortList.Enabled = state;
		}

		public virtual void actEnableFamilyList(bool state)
		{
            if (x_FamilyList == null)
                return;

            x_FamilyList.Enabled = state;
		}

		public virtual void actEnableDeviceList(bool state)
		{
            if (x_DeviceList == null)
                return;

            x_DeviceList.Enabled = state;
		}

		public virtual void actEnableProtocol(bool state)
		{
		}

		public virtual void actEnableVoltage(bool state)
		{
		}

		public virtual void actEnableSWD(bool state)
		{
		}

		public virtual void actEnableJTAG(bool state)
		{
		}

		public virtual void actEnableISSP(bool state)
		{
		}

		public virtual void actEnableI2C(bool state)
		{
		}

		public virtual void actEnable50V(bool state)
		{
		}

		public virtual void actEnable33V(bool state)
		{
		}

		public virtual void actEnable25V(bool state)
		{
		}

		public virtual void actEnable18V(bool state)
		{
		}

		public virtual void actEnableJtagTab(bool state)
		{
		}

		public virtual void actEnableClock(bool state)
		{
		}

		public virtual void actEnableConnector(bool state)
		{
		}

        public virtual void actEnableMemoryScanDevice(bool state)
        {
        }

        public virtual void actEnableMemoryLoadFromHex(bool state)
        {
        }

        public virtual void actEnableMemoryTree(bool state)
        {
        }
        
        public virtual void actEnableProgrammerOptions(bool state)
		{
		}
		#endregion

		#region Event actions
		public virtual void actEventConnectionStatus(int status)
		{
		}

        // Presence of hex file
        public virtual void actEventHexFilePresence(bool status)
        {
        }

        public virtual int actHexGetDataBlocksInRange(UInt32 startAddr, UInt32 endAddr, out Dictionary<UInt32, List<Byte>> dataBlocks)
        {
            dataBlocks = null;
            return -1;
        }
		#endregion

		#endregion

        #region StatusBar
        /// <summary>
        /// Bevel colours for owner-drawn status labels: the grey goes on the top and left edges,
        /// white on the bottom and right, giving a sunken look.
        /// </summary>
        private readonly Color m_colorTl = Color.FromArgb(172, 168, 153);
        private readonly Color m_colorRb = Color.White;

        /// <summary>
        /// Paints in the label's own coordinates starting at (0,0). If sender is not a
        /// ToolStripStatusLabel, the as-cast yields null, reading Size throws, and the clip
        /// rectangle is used instead.
        /// </summary>
        private Rectangle GetRepaintRectangleOfSB(object sender, Rectangle clipRect)
        {
            Rectangle r;
            try
            {
                r = new Rectangle(Point.Empty, (sender as ToolStripStatusLabel).Size);
            }
            catch
            {
                r = clipRect;
            }

            return r;
        }

        private void DrawStatusBarButton(Graphics g, Rectangle r, Color c, Font f, string text)
        {
            // Fills the whole button area, then draws the text centred both ways, then the two
            // bevel edges on top; every brush, pen and format created here is disposed before
            // returning.
            SolidBrush brush = new SolidBrush(c);
            g.FillRectangle(brush, 0, 0, r.Right, r.Bottom);

            SolidBrush stringBrush = new SolidBrush(Color.Black);
            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;
            g.DrawString(text, f, stringBrush, r, stringFormat);

            Pen line = new Pen(m_colorTl);
            g.DrawLine(line, 0, 0, r.Right, 0);
            g.DrawLine(line, 0, 0, 0, r.Bottom);
            line.Dispose();

            line = new Pen(m_colorRb);
            // The right and bottom edges are drawn at Right-1 and Bottom-1 so they fall inside the
            // rectangle and are not clipped.
            g.DrawLine(line, r.Right - 1, r.Bottom - 1, 0, r.Bottom - 1);
            g.DrawLine(line, r.Right - 1, r.Bottom - 1, r.Right - 1, 0);
            line.Dispose();
            brush.Dispose();
            stringBrush.Dispose();
            stringFormat.Dispose();
        }

        protected void tsConnected_Paint(object sender, PaintEventArgs e)
        {
            Color color;
            string text;
            // The status is read from the document on every paint, so a repaint (for example via
            // RepaintStatusBar) is enough to show a changed connection state.
            if (this.doc.GetStatus(enumStatusBar.CONNECTED))
            {
                color = Color.Lime;
                text = "Connected";
            }
            else
            {
                color = Color.Red;
                text = "Not Connected";
            }

            Rectangle rr = GetRepaintRectangleOfSB(sender, e.ClipRectangle);
            DrawStatusBarButton(e.Graphics, rr, color, x_tsConnected.Font, text);
        }

        protected void tsPower_Paint(object sender, PaintEventArgs e)
        {
            Color color;
            string text;
            // POWERED is tested before POWER_DISABLED, so when both flags are set the label shows
            // Powered.
            if (this.doc.GetStatus(enumStatusBar.POWERED))
            {
                color = Color.Lime;
                text = "Powered";
            }
            else if (this.doc.GetStatus(enumStatusBar.POWER_DISABLED))
            {
                color = Color.White;
                text = "----------------";
            }
            else
            {
                color = Color.Red;
                text = "Not Powered";
            }

            Rectangle rr = GetRepaintRectangleOfSB(sender, e.ClipRectangle);
            DrawStatusBarButton(e.Graphics, rr, color, x_tsPower.Font, text);
        }

        protected void tsStatus_Paint(object sender, PaintEventArgs e)
        {
            Color color;
            string text;
            // Checks run in the order PASS, BUSY, FAIL, so a set PASS flag hides BUSY and FAIL;
            // with none set the label is white with dashes.
            if (this.doc.GetStatus(enumStatusBar.PASS))
            {
                color = Color.Lime;
                text = "PASS";
            }
            else if (this.doc.GetStatus(enumStatusBar.BUSY))
            {
                color = Color.Yellow;
                text = "BUSY";
            }
            else if (this.doc.GetStatus(enumStatusBar.FAIL))
            {
                color = Color.Red;
                text = "FAIL";
            }
            else
            {
                color = Color.White;
                text = "--------";
            }

            Rectangle rr = GetRepaintRectangleOfSB(sender, e.ClipRectangle);
            DrawStatusBarButton(e.Graphics, rr, color, x_tsStatus.Font, text);
        }
        #endregion

		#region Log View

		protected void logView_SelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {                		
            // While the document reports itself active the selection is not forwarded; otherwise
            // the grid's selected indices go to the document's actLogGridSetSelection.
            if (doc.IsDocActive())
                return;
            
            // SelectedIndices is copied into a plain array so the document gets a snapshot that
            // later selection changes won't alter.
            int[] indices = new int[XViewLog.SelectedIndices.Count];
            XViewLog.SelectedIndices.CopyTo(indices, 0);

            doc.actLogGridSetSelection(indices);
		}    		

        #region Context menu

        protected void logView_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+A selects every log row through the grid's own SelectAllItems.
            if ((e.KeyCode == Keys.A) && e.Control)
                XViewLog.SelectAllItems();
        }

		protected void popupMenuLog_Opening(object sender, CancelEventArgs e)
        {
            // Clear and Save As need at least one row, Copy needs a selection, and Save also needs
            // the document's log file to exist on disk. Any exception, such as a null menu item,
            // is swallowed and leaves the remaining items as they were.
            try
            {
                x_pmiClear.Enabled = (XViewLog.Items.Count > 0);
                x_pmiCopy.Enabled = (XViewLog.SelectedIndices.Count > 0);
                x_pmiSave.Enabled = (XViewLog.Items.Count > 0) && File.Exists(this.doc.GetLogFile());
                x_pmiSaveAs.Enabled = (XViewLog.Items.Count > 0);
            }
            catch { }
        }

		protected void pmiClear_Click(object sender, EventArgs e)
        {
            doc.actLogGridClear();
		}

		protected void pmiCopy_Click(object sender, EventArgs e)
		{
			// Copy formats only the selected rows, while Save and Save As below format every row.
			doc.actLogGridCopy(GetFormattedLog(true));
		}

		protected void pmiSave_Click(object sender, EventArgs e)
		{
			doc.actLogGridSave(GetFormattedLog(false));
		}

		protected void pmiSaveAs_Click(object sender, EventArgs e)
		{
			doc.actLogGridSaveAs(GetFormattedLog(false));
		}

		/// <summary>
		/// Builds one line per row, either the selected rows in SelectedIndices order or rows 0 to
		/// VirtualListSize-1. IsBusy is raised for the duration and reset in finally, so it is
		/// cleared even if formatting throws.
		/// </summary>
		private string GetFormattedLog(bool selectedOnly)
		{
            XViewLog.IsBusy = true;
            try
            {
                // One shared pad width keeps the result column aligned across every line.
                int rowMaxLength = XViewLog.GetRowMaxLength();
                StringBuilder sb = new StringBuilder();
                if (selectedOnly)
                {
                    int[] indecies = new int[XViewLog.SelectedIndices.Count];
                    XViewLog.SelectedIndices.CopyTo(indecies, 0);
                    for (int i = 0; i < indecies.Length; i++)
                    {
                        string desc = FormatLogRow(indecies[i], rowMaxLength);
                        sb.AppendLine(desc);
                    }
                }
                else
                {
                    for (int i = 0; i < XViewLog.VirtualListSize; i++)
                    {
                        string desc = FormatLogRow(i, rowMaxLength);
                        sb.AppendLine(desc);
                    }
                }

                return sb.ToString();
            }
            finally
            {
                XViewLog.IsBusy = false;
            }
		}

        /// <summary>
        /// Display index maps to the stored list in reverse: with 5 stored rows, index 0 reads
        /// coll[4] and index 4 reads coll[0].
        /// </summary>
        private string FormatLogRow(int rowIndex, int rowMaxLength)
        {
            List<ViewLogData.LogRow> coll = XViewLog.GetColection();
            ViewLogData.LogRow logRow = coll[coll.Count - rowIndex - 1];
            string action = logRow.Columns[0];
            string result = logRow.Columns[1];
            // The action is right-padded with spaces to rowMaxLength, then a tab and "| " precede
            // the result; e.g. with width 10 the action "Verify" becomes "Verify" plus four
            // spaces. Longer actions are not cut, because PadRight never truncates.
            string desc = string.Format("{0}\t| {1}", action.PadRight(rowMaxLength, ' '), result);
            return desc;
        }
        #endregion

        #endregion
    }
}
