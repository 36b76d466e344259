/*
 * Holds every user setting, the open programmer connection and the registered views in fields, and
 * links them through the act methods. A typical act method stores the new value, passes it to the
 * programmer when a port is open, then hands it to every view through ToViews, which runs on the
 * main form's thread and keeps IsDocActive true while the views run. ExchangeSettings loads all
 * stored settings in Initialize and writes them back in Finalize, so views must be added with
 * AddView and the main form set before Initialize runs. Error and Succeeded keep lastError and
 * lastOpResult for callers, and UpdateEnables recomputes every control's enabled state from
 * whether a port is open, a HEX file is loaded and the document is busy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JTAG_BUS_CONTROL;
using PP_COM_Wrapper;
using ProgrammerLibrary;
using ProgrammerLibrary.MemDescriptors;

namespace PSoC_Programmer
{
    /// <summary>
    /// The controller: holds the views, the cached settings and state, talks to the programmer and
    /// runs the long operations in the background (Document.Operations.cs). What the user should
    /// see goes to every view through its IActions members.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class Document : IDocument
    {
        /// <summary>
        /// COM-style result codes returned by the public methods; failures are negative, which is
        /// why Initialize treats a view result below zero as failure.
        /// </summary>
        const int S_OK = 0;
        const int E_FAIL = unchecked((int)0x80004005);
        const int E_INVALIDARG = unchecked((int)0x80070057);

        /// <summary>
        /// Views in the order they were added; each ToViews call reaches all of them in this order.
        /// </summary>
        private readonly List<IView> views = new List<IView>();
        /// <summary>
        /// The view connected to the main form; stays null until SetActiveView finds a registered
        /// view with the requested name.
        /// </summary>
        private IView activeView;
        private FormMain frmMain;
        /// <summary>
        /// Set only inside ToViews, around the calls into the views.
        /// </summary>
        private bool fDocActive;
        /// <summary>
        /// Non-null exactly while a port is open; IsPortOpened, GetStatus, ShowPower and
        /// UpdateEnables all read null as not connected.
        /// </summary>
        private Programmer programmer;
        private readonly RecentFileList recentFiles = new RecentFileList(10);

        /// <summary>
        /// Compared as plain text: actSetSoftResetEnabled switches "SoftReset" back to "Reset".
        /// </summary>
        private string acquireMode = "Reset";
        private bool fVerification;
        private bool fAutoDetection = true;
        private bool fSoftResetEnabled = true;
        /// <summary>
        /// These initial values apply only when no stored setting exists, because Setting
        /// overwrites a field only when the name is found.
        /// </summary>
        private enumVoltages voltage = enumVoltages.VOLT_33V;
        private enumInterfaces protocol = enumInterfaces.SWD;
        private enumFrequencies clock = enumFrequencies.FREQ_03_2;
        private int connector;
        /// <summary>
        /// Erase-flash starts on; the other option flags start false until settings are loaded.
        /// </summary>
        private ProgrammerOptions options = new ProgrammerOptions { fEraseFlash = true };
        private int strict = 1;
        private string portName = string.Empty;
        private string familyName = string.Empty;
        private string deviceName = string.Empty;
        /// <summary>
        /// Remembers the last family chosen for each protocol, so switching protocols restores the
        /// earlier choice; after ExchangeSettings(false) every protocol has an entry, possibly
        /// empty.
        /// </summary>
        private readonly Dictionary<enumInterfaces, string> familyByProtocol = new Dictionary<enumInterfaces, string>();
        /// <summary>
        /// Same per-protocol memory for the device name, read by actSetActiveFamily when it picks a
        /// device.
        /// </summary>
        private readonly Dictionary<enumInterfaces, string> deviceByProtocol = new Dictionary<enumInterfaces, string>();
        private string hexFile = string.Empty;
        private string readToHexFile = string.Empty;
        private HexReadType readToHexType = HexReadType.FULL;
        private bool fReadLastOp;
        /// <summary>
        /// GetMemList returns this list instance and the flag below as they are.
        /// </summary>
        private List<CyMemBase> memList = new List<CyMemBase>();
        private bool fMemListFromHex;
        /// <summary>
        /// When a port opens, a chain with a non-empty IrLengths is sent to the programmer through
        /// actJtagSetBusConfig.
        /// </summary>
        private JTAG_BUS jtagBus;
        private string lastError = string.Empty;
        private int lastOpResult;
        private int lastOpTime;
        private string logFile;
        private string gridLogData = string.Empty;
        /// <summary>
        /// Widths of the two log columns; zero means none was stored, and Initialize skips those
        /// columns.
        /// </summary>
        private readonly int[] columnWidths = new int[2];
        private bool fToolBarVisible = true;
        private bool fStatusBarVisible = true;
        private enumViews view = enumViews.MODERN;
        /// <summary>
        /// Client size used for sizeable views; Finalize stores the window's size here only when
        /// the window is visible and in its normal state.
        /// </summary>
        private int sizeableViewWidth = 1050;
        private int sizeableViewHeight = 600;
        /// <summary>
        /// Compared by GetStatus for every status value that is not about power or connection.
        /// </summary>
        private enumStatusBar opStatus = enumStatusBar.STATUS_DISABLED;

        #region IDocument

        /// <summary>
        /// SetDoc runs before the view joins the list, so the view knows its document before any
        /// ToViews call can reach it.
        /// </summary>
        public void AddView(IView view)
        {
            view.SetDoc(this);
            views.Add(view);
        }

        /// <summary>
        /// Finding no view, or the one already active, leaves everything unchanged; Initialize
        /// relies on this to detect an unregistered stored view and fall back to MODERN.
        /// </summary>
        public void SetActiveView(enumViews whatView)
        {
            IView found = views.FirstOrDefault(v => v.GetViewName() == whatView);
            if (found == null || found == activeView)
                return;

            activeView = found;
            activeView.ConnectViewToForm(frmMain);
            Size min = activeView.GetMinSize();
            // Converts the view's minimum client size into a window size by adding the frame.
            // Example: a window of 816x639 with a client area of 800x600 has a 16x39 frame, so a
            // minimum client size of 700x500 gives MinimumSize 716x539.
            frmMain.MinimumSize = min + (frmMain.Size - frmMain.ClientSize);
            // A sizeable view gets the stored size but never less than its minimum. Example:
            // stored 1050x600 and minimum 900x650 give 1050x650. A fixed view gets exactly its
            // minimum.
            frmMain.ClientSize = activeView.IsSizeable()
                ? new Size(Math.Max(sizeableViewWidth, min.Width), Math.Max(sizeableViewHeight, min.Height))
                : min;
        }

        public enumViews GetActiveViewName()
        {
            return activeView == null ? enumViews.NONE : activeView.GetViewName();
        }

        public IView GetActiveView()
        {
            return activeView;
        }

        public void SetMainForm(FormMain frmMain)
        {
            this.frmMain = frmMain;
        }

        public FormMain GetMainForm()
        {
            return frmMain;
        }

        public void ShowGUI(bool state)
        {
            // Showing sets the state to Normal so a minimized window is restored, then Activate
            // brings it to the front.
            if (state)
            {
                frmMain.Show();
                frmMain.WindowState = FormWindowState.Normal;
                frmMain.Activate();
            }
            else
                frmMain.Hide();
        }

        /// <summary>
        /// True while the document hands an action to its views, so their control events do not
        /// echo it back.
        /// </summary>
        public bool IsDocActive()
        {
            return fDocActive;
        }

        /// <summary>
        /// Reads the settings, initializes the views, shows the active one in the main form and
        /// fills it.
        /// </summary>
        public int Initialize(out string strErrorMsg)
        {
            // Any failure below sets a message and returns E_FAIL; success leaves the message
            // null.
            strErrorMsg = null;
            try
            {
                // Settings are loaded first, so every act call below hands the stored values to
                // the views rather than the initial ones.
                ExchangeSettings(false);
                foreach (IView v in views)
                    if (v.Initialize() < 0)
                    {
                        strErrorMsg = "The view " + v.GetViewName() + " failed to initialize.";
                        return E_FAIL;
                    }
                // The stored view is tried first, then MODERN; if neither is registered the
                // document cannot be shown.
                SetActiveView(view);
                if (activeView == null)
                    SetActiveView(enumViews.MODERN);
                if (activeView == null)
                {
                    strErrorMsg = "No view to show.";
                    return E_FAIL;
                }

                string[] ports;
                GetPortList(out ports);
                actLoadPortList(ports);
                // actSetProtocol loads the family and device lists from the per-protocol names
                // just read; no port is open yet, so socket-chip detection is skipped.
                actSetProtocol(protocol);
                actSetClockSpeed(clock);
                actSetVoltageSource(voltage);
                // A stored connector that is not offered is refused and the first one stays.
                int storedConnector = connector;
                actSetProtocolConnector(0);
                actSetProtocolConnector(storedConnector);
                actSetAcquireMode(acquireMode);
                actSetVerificationOption(fVerification);
                actSetAutoChipDetectionOption(fAutoDetection);
                actToolBarShow(fToolBarVisible);
                actStatusBarShow(fStatusBarVisible);
                ToViews(v => v.actSetView(view));
                // Only widths that were stored (non-zero) are handed on, so the views keep their
                // own widths otherwise.
                for (int column = 0; column < columnWidths.Length; column++)
                    if (columnWidths[column] > 0)
                        actSetLogColumnWidth(column, columnWidths[column]);
                // Sends the recent-file list read from settings to the views.
                UpdateHexFileList();
                actSetReadToolTip((int)readToHexType);
                // Status 0 is the value actDisconnectPort sends, so the views start in the
                // not-connected state and UpdateEnables runs once.
                actEventConnectionStatus(0);
                ShowPower();
                // Under COM the window stays hidden until the client asks for it.
                if (frmMain.fStartedAsCOM)
                    frmMain.BeginInvoke(new MethodInvoker(delegate { ShowGUI(false); }));
                return S_OK;
            }
            catch (Exception ex)
            {
                strErrorMsg = ex.Message;
                return E_FAIL;
            }
        }

        /// <summary>
        /// Saves the settings, closes the port and finalizes the views.
        /// </summary>
        public int Finalize()
        {
            // fAbort is raised first, before the port is closed further down.
            fAbort = true;
            // The size is kept only in the normal, visible state, so a minimized, maximized or
            // hidden window does not replace the stored size.
            if (frmMain.Visible && frmMain.WindowState == FormWindowState.Normal && activeView.IsSizeable())
            {
                sizeableViewWidth = frmMain.ClientSize.Width;
                sizeableViewHeight = frmMain.ClientSize.Height;
            }
            ExchangeSettings(true);
            // The port name is stored separately and is empty when no port is open at shutdown.
            ProgrammerSettings.SetPort(IsPortOpened() ? portName : string.Empty);
            // The programmer is closed and dropped before the views are finalized.
            if (programmer != null)
                programmer.Close();
            programmer = null;
            foreach (IView v in views)
                v.Finalize();
            return S_OK;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Runs the action on the main form's thread, waiting for it.
        /// </summary>
        private void OnUiThread(MethodInvoker action)
        {
            // Invoke blocks until the action has run on the form's thread. With no form, or when
            // already on that thread, the action runs directly.
            if (frmMain != null && frmMain.InvokeRequired)
                frmMain.Invoke(action);
            else
                action();
        }

        /// <summary>
        /// Hands an action to every view, on the main form's thread, with IsDocActive true.
        /// </summary>
        private void ToViews(Action<IView> action)
        {
            OnUiThread(delegate
            {
                // The earlier value is restored instead of false, so a ToViews call made from
                // inside a view's action does not clear the flag while the outer call is still
                // running.
                bool fWasActive = fDocActive;
                fDocActive = true;
                try
                {
                    foreach (IView v in views)
                        action(v);
                }
                finally
                {
                    fDocActive = fWasActive;
                }
            });
        }

        private void Log(string action, string result, LogRowType rowType)
        {
            actSetLogData(action, result, rowType, false);
        }

        /// <summary>
        /// An error of an action that ends at once: error row, last error and a failing result.
        /// </summary>
        private int Error(string action, string message)
        {
            // The failing result is also returned, so callers can write "return Error(...)".
            lastError = message;
            lastOpResult = E_FAIL;
            Log(action, message, LogRowType.ERROR);
            return E_FAIL;
        }

        /// <summary>
        /// The end of an action that succeeded: no error of an earlier one is left.
        /// </summary>
        private int Succeeded()
        {
            lastError = string.Empty;
            lastOpResult = S_OK;
            return S_OK;
        }

        /// <summary>
        /// Reads (fSave false) or saves every setting the document keeps.
        /// </summary>
        private void ExchangeSettings(bool fSave)
        {
            // The same names are used in both directions, so adding a setting needs only one line
            // here. Each call reads or writes according to fSave.
            Setting(fSave, "AcquireMode", ref acquireMode);
            Setting(fSave, "Verification", ref fVerification);
            Setting(fSave, "AutoChipDetection", ref fAutoDetection);
            Setting(fSave, "Voltage", ref voltage);
            Setting(fSave, "Protocol", ref protocol);
            Setting(fSave, "Clock", ref clock);
            Setting(fSave, "Connector", ref connector);
            Setting(fSave, "AutoUpdate", ref options.fAutoUpdate);
            Setting(fSave, "Popup", ref options.fPopup);
            Setting(fSave, "AutoReset", ref options.fAutoReset);
            Setting(fSave, "PartialProgram", ref options.fPartialProgram);
            Setting(fSave, "ClearEEPROM", ref options.fClearEEPROM);
            Setting(fSave, "ChipLock", ref options.fChipLock);
            Setting(fSave, "PopupChipLock", ref options.fPopupChipLock);
            Setting(fSave, "EraseFlash", ref options.fEraseFlash);
            Setting(fSave, "Strict", ref strict);
            // Keys are built from the protocol's name, e.g. "FamilySWD" and "DeviceSWD"; on load a
            // missing key keeps the empty string from Get.
            foreach (enumInterfaces p in Enum.GetValues(typeof(enumInterfaces)))
            {
                string family = Get(familyByProtocol, p), device = Get(deviceByProtocol, p);
                Setting(fSave, "Family" + p, ref family);
                Setting(fSave, "Device" + p, ref device);
                familyByProtocol[p] = family;
                deviceByProtocol[p] = device;
            }
            // The recent files are stored as one string joined by '|'. Example: two files a.hex
            // and b.hex give "a.hex|b.hex".
            string hexFileList = string.Join("|", recentFiles.GetFileList());
            Setting(fSave, "HexFileList", ref hexFileList);
            // Splitting drops empty entries, so an empty stored string gives an empty list rather
            // than one empty name; when saving, the list is set back unchanged.
            recentFiles.SetFileList(hexFileList.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList());
            Setting(fSave, "ReadToHexFile", ref readToHexFile);
            Setting(fSave, "ReadToHexFileType", ref readToHexType);
            Setting(fSave, "LogFile", ref logFile);
            Setting(fSave, "ColumnWidth0", ref columnWidths[0]);
            Setting(fSave, "ColumnWidth1", ref columnWidths[1]);
            Setting(fSave, "ToolBar", ref fToolBarVisible);
            Setting(fSave, "StatusBar", ref fStatusBarVisible);
            Setting(fSave, "View", ref view);
            Setting(fSave, "Width", ref sizeableViewWidth);
            Setting(fSave, "Height", ref sizeableViewHeight);
        }

        /// <summary>
        /// Saving writes the invariant-culture text (enums as their names, bools as
        /// "True"/"False"). Loading overwrites the value only when the name exists: enums by name
        /// with Enum.Parse, others with ChangeType. A null string such as an unset logFile is
        /// written as empty text.
        /// </summary>
        private static void Setting<T>(bool fSave, string name, ref T value)
        {
            string text;
            if (fSave)
                ProgrammerSettings.SetValue(name, Convert.ToString(value, CultureInfo.InvariantCulture));
            else if (ProgrammerSettings.GetValue(name, out text))
                value = typeof(T).IsEnum ? (T)Enum.Parse(typeof(T), text) : (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A protocol with no entry gives the empty string, never null.
        /// </summary>
        private static string Get(Dictionary<enumInterfaces, string> names, enumInterfaces p)
        {
            string name;
            return names.TryGetValue(p, out name) ? name : string.Empty;
        }

        /// <summary>
        /// Hands the enable state of every control to the views, from the port, HEX file and busy state.
        /// </summary>
        private void UpdateEnables()
        {
            // idle comes from fBusy and hex from hexRows. Example: a port open, not busy and no
            // HEX loaded enables Read, Checksum and Erase but not Program, Verify or Patch.
            bool open = programmer != null, idle = !fBusy, hex = hexRows != null;
            // True when no port is open, so the voltage and power-cycle controls stay usable
            // before connecting.
            bool power = !open || programmer.CanSupplyPower;
            ToViews(delegate (IView v)
            {
                v.actEnableProgram(open && hex && idle);
                v.actEnableVerify(open && hex && idle);
                v.actEnablePatch(open && hex && idle);
                v.actEnableRead(open && idle);
                v.actEnableReadToHex(open && idle);
                v.actEnableChecksum(open && idle);
                v.actEnableCustomChecksum(open && idle);
                v.actEnableEraseAll(open && idle);
                v.actEnableEraseBlock(open && idle);
                v.actEnableUpgradeFirmware(open && idle);
                // Abort is the only control that is enabled just while busy.
                v.actEnableAbort(!idle);
                v.actEnableFileLoad(idle);
                v.actEnableRecentFileList(idle);
                v.actEnableConnect(idle);
                v.actEnablePortList(idle);
                v.actEnableFamilyList(idle);
                v.actEnableDeviceList(idle);
                v.actEnableProtocol(idle);
                // With no port open every protocol is offered; once open, only those the
                // programmer supports.
                v.actEnableJTAG(!open || programmer.SupportsProtocol(enumInterfaces.JTAG));
                v.actEnableSWD(!open || programmer.SupportsProtocol(enumInterfaces.SWD));
                v.actEnableISSP(!open || programmer.SupportsProtocol(enumInterfaces.ISSP));
                v.actEnableI2C(!open || programmer.SupportsProtocol(enumInterfaces.I2C));
                v.actEnableClock(idle);
                v.actEnableConnector(idle);
                v.actEnableVoltage(idle && power);
                // actCanApplyVoltageSource gives the same answer for every voltage, so all four
                // voltage buttons are enabled together or not at all.
                v.actEnable50V(actCanApplyVoltageSource(enumVoltages.VOLT_50V));
                v.actEnable33V(actCanApplyVoltageSource(enumVoltages.VOLT_33V));
                v.actEnable25V(actCanApplyVoltageSource(enumVoltages.VOLT_25V));
                v.actEnable18V(actCanApplyVoltageSource(enumVoltages.VOLT_18V));
                v.actEnableTogglePower(open && idle && power);
                // The JTAG tab follows the current protocol regardless of port or busy state.
                v.actEnableJtagTab(protocol == enumInterfaces.JTAG);
                v.actEnableMemoryTree(idle);
                v.actEnableMemoryLoadFromHex(hex && idle);
                v.actEnableMemoryScanDevice(open && idle);
                v.actEnableProgrammerOptions(idle);
                v.actEnableAcquireModes(idle);
                // Reset and power-detect acquire modes are always enabled; soft reset follows
                // fSoftResetEnabled.
                v.actEnableAcquireReset(true);
                v.actEnableAcquirePowerCycle(power);
                v.actEnableAcquirePowerDetect(true);
                v.actEnableAcquireSoftReset(fSoftResetEnabled);
                v.actEnableVerificationOption(idle);
                v.actEnableAutoChipDetectionOption(idle);
            });
        }

        private void RepaintStatusBar()
        {
            ToViews(v => v.RepaintStatusBar());
        }

        /// <summary>
        /// Shows the power state and the target's voltage.
        /// </summary>
        private void ShowPower()
        {
            // The status text is chosen in this order: no port, no power supply on the programmer,
            // powered, not powered.
            bool fPowered = GetStatus(enumStatusBar.POWERED);
            string status = programmer == null ? "Not connected" : !programmer.CanSupplyPower ? "External power" : fPowered ? "Powered" : "Not powered";
            // Read once here and passed to every view; with no port the value is 0 and is marked
            // invalid below.
            int millivolts = programmer == null ? 0 : programmer.GetVoltage();
            ToViews(delegate (IView v)
            {
                v.actSetPower(fPowered);
                v.actShowPowerStatus(status);
                v.actShowVoltageValue(millivolts, programmer != null);
                v.RepaintStatusBar();
            });
        }

        private void UpdateHexFileList()
        {
            // Passes the full paths, their truncated display forms and their modified times
            // together, all from recentFiles.
            actUpdateGUIHexFileList(recentFiles.GetFileList(), recentFiles.GetTrancatedFileList(), recentFiles.GetLastModifiedTime());
        }

        #endregion

        #region Port, family, device, protocol and options

        public int GetPortList(out string[] ports)
        {
            // Always reports S_OK, including when no port is found.
            ports = Programmer.GetPorts();
            return S_OK;
        }

        public string GetPortName() { return portName; }
        public bool IsPortOpened() { return programmer != null; }
        public void CachePortName(string name) { portName = name; }

        public int actSetActivePort(string port)
        {
            // Choosing the port already open only clears the last error; the programmer is not
            // reopened.
            if (programmer != null && programmer.PortName == port)
                return Succeeded();
            if (programmer != null)
                actDisconnectPort();

            // The previous programmer was already closed above, so a failed open leaves no port
            // open and the views are told they are disconnected.
            Programmer opened = Programmer.Open(port);
            if (opened == null)
            {
                ToViews(v => v.actDisconnectPort());
                return Error("Port " + port, "No programmer at this port");
            }

            programmer = opened;
            portName = port;
            // The cached clock, connector and voltage are given to the new programmer before
            // anything else uses it.
            programmer.Clock = clock;
            programmer.Connector = connector;
            programmer.Voltage = voltage;
            ToViews(v => v.actSetActivePort(port));
            Log("Port " + port, "Connected, firmware " + programmer.FirmwareVersion, LogRowType.SUCCESS);
            // The current protocol is kept if the programmer supports it, otherwise SWD is used;
            // actSetProtocol reloads the family and device lists and may detect the socket chip.
            actSetProtocol(programmer.SupportsProtocol(protocol) ? protocol : enumInterfaces.SWD);
            actEventConnectionStatus(1);
            ShowPower();
            // Success is recorded before the firmware check, and the method returns S_OK below
            // whatever that check does.
            Succeeded();
            // A chain set while no port was open is handed on now.
            if (jtagBus.IrLengths.Length > 0)
                actJtagSetBusConfig(jtagBus.ActiveDevice, jtagBus.IrLengths, jtagBus.DrLengths);

            // Any version other than the latest triggers the check: automatic upgrade if enabled,
            // otherwise a Yes/No pop-up if enabled, otherwise a warning row in the log.
            if (programmer.FirmwareVersion != Programmer.LatestFirmware)
            {
                if (options.fAutoUpdate)
                    actUpgradeFirmware();
                else if (options.fPopup && MessageBox.Show(frmMain, "The programmer's firmware " + programmer.FirmwareVersion + " is out of date. Upgrade it to " + Programmer.LatestFirmware + "?", "Firmware", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    actUpgradeFirmware();
                else
                    Log("Firmware", programmer.FirmwareVersion + " is out of date; " + Programmer.LatestFirmware + " is available", LogRowType.WARNING);
            }
            return S_OK;
        }

        public void actDisconnectPort()
        {
            // The views are updated even when no port was open, so this also resets a view that is
            // out of step.
            if (programmer != null)
            {
                programmer.Close();
                programmer = null;
                Log("Port " + portName, "Disconnected", LogRowType.INFORMATION);
            }
            ToViews(v => v.actDisconnectPort());
            actEventConnectionStatus(0);
            ShowPower();
        }

        /// <summary>
        /// Picks the chip in the programmer's socket as family and device.
        /// </summary>
        private void DetectSocketChip()
        {
            // When GetSocketChip fails it has already logged the error, so detection just stops.
            string family, device;
            int flashSize;
            if (GetSocketChip(out family, out device, out flashSize) < 0)
                return;
            // The flash size is in bytes and shown in KB with integer division. Example: 32768
            // shows as 32 KB.
            Log("Chip detection", string.Format("{0} {1}, {2} KB flash", family, device, flashSize / 1024), LogRowType.INFORMATION);
            // The family is set first because it reloads the device list; the detected device is
            // then chosen from that list.
            actSetActiveFamily(family);
            actSetActiveDevice(device);
        }

        public int GetSocketChip(out string familyName, out string deviceName, out int flashSize)
        {
            // The outputs are set to empty values before the no-port check, so callers always get
            // non-null strings.
            familyName = deviceName = string.Empty;
            flashSize = 0;
            if (programmer == null)
                return Error("Socket chip", "No port is open");
            programmer.GetSocketChip(out familyName, out deviceName, out flashSize);
            return S_OK;
        }

        public int GetSiliconId(out byte[] siliconId, out int revisionId)
        {
            // The revision output is always 0; only the silicon ID comes from the programmer.
            revisionId = 0;
            siliconId = programmer == null ? null : programmer.GetTargetSiliconId();
            return programmer == null ? Error("Silicon ID", "No port is open") : S_OK;
        }

        public int GetFirmwareVersion(out string version)
        {
            version = programmer == null ? string.Empty : programmer.FirmwareVersion;
            return programmer == null ? Error("Firmware", "No port is open") : S_OK;
        }

        /// <summary>
        /// Families depend on the current protocol and devices on the current family, so protocol,
        /// family and device must be set in that order.
        /// </summary>
        public string[] GetFamilyList() { return Programmer.GetFamilies(protocol); }
        public string[] GetDeviceList() { return Programmer.GetDevices(familyName); }

        public void actSetActiveFamily(string family)
        {
            // An unknown name is logged as an error and leaves the family, the device and the
            // views unchanged.
            if (!GetFamilyList().Contains(family))
            {
                Error("Family " + family, "Not available with " + protocol);
                return;
            }
            // Stored both as current and as the remembered family for the current protocol.
            familyName = familyByProtocol[protocol] = family;
            ToViews(v => v.actSetActiveFamily(family));
            string[] devices = GetDeviceList();
            ToViews(v => v.actLoadDeviceList(devices));
            // Keeps the device remembered for this protocol if the new family has it, otherwise
            // takes the family's first device.
            actSetActiveDevice(devices.Contains(Get(deviceByProtocol, protocol)) ? Get(deviceByProtocol, protocol) : devices[0]);
        }

        public void actSetActiveDevice(string device)
        {
            // A device outside the current family's list is refused with an error and nothing
            // changes.
            if (!GetDeviceList().Contains(device))
            {
                Error("Device " + device, "Not in the family " + familyName);
                return;
            }
            deviceName = deviceByProtocol[protocol] = device;
            ToViews(v => v.actSetActiveDevice(device));
        }

        /// <summary>
        /// Unlike actSetProtocol, this does not reload the family and device lists or update the
        /// enables.
        /// </summary>
        public void actSetProtocolOnly(enumInterfaces protocol)
        {
            this.protocol = protocol;
            if (programmer != null)
                programmer.Protocol = protocol;
            ToViews(v => v.actSetProtocolOnly(protocol));
        }

        /// <summary>
        /// Sets the protocol and brings back the family and device last chosen with it.
        /// </summary>
        public void actSetProtocol(enumInterfaces protocol)
        {
            actSetProtocolOnly(protocol);
            string[] families = GetFamilyList();
            ToViews(v => v.actLoadFamilyList(families));
            // The remembered family for this protocol is reused when still listed, otherwise the
            // first family is taken.
            actSetActiveFamily(families.Contains(Get(familyByProtocol, protocol)) ? Get(familyByProtocol, protocol) : families[0]);
            // Detection runs after the lists are loaded, so a detected chip replaces the
            // remembered family and device.
            if (fAutoDetection && programmer != null)
                DetectSocketChip();
            // The protocol decides the JTAG tab, and with a port open the protocol buttons, so the
            // enables are recomputed.
            UpdateEnables();
        }

        public void actSetClockSpeed(enumFrequencies clock)
        {
            this.clock = clock;
            if (programmer != null)
                programmer.Clock = clock;
            ToViews(v => v.actSetClockSpeed(clock));
        }

        /// <summary>
        /// The view offers the connectors 0 (5p) and 1 (10p); another is refused and not kept.
        /// </summary>
        public void actSetProtocolConnector(int connector)
        {
            if (connector != 0 && connector != 1)
            {
                Error("Connector " + connector, "Not one of the connectors offered");
                // Error set E_FAIL; this overwrites it so the caller reads E_INVALIDARG, while
                // lastError keeps the message.
                lastOpResult = E_INVALIDARG;
                return;
            }
            // Called first, so an earlier refusal's error does not remain after a valid choice.
            Succeeded();
            this.connector = connector;
            if (programmer != null)
                programmer.Connector = connector;
            ToViews(v => v.actSetProtocolConnector(connector));
        }

        public void actSetAcquireMode(string mode)
        {
            // Any text is accepted and stored without checking.
            acquireMode = mode;
            ToViews(v => v.actSetAcquireMode(mode));
        }

        public void actSetVerificationOption(bool state)
        {
            fVerification = state;
            ToViews(v => v.actSetVerificationOption(state));
        }

        public void actSetAutoChipDetectionOption(bool state)
        {
            fAutoDetection = state;
            ToViews(v => v.actSetAutoChipDetectionOption(state));
            // Turning detection on with a port open detects the socket chip immediately; turning
            // it off changes nothing else.
            if (state && programmer != null)
                DetectSocketChip();
        }

        public void actSetSoftResetEnabled(bool state)
        {
            fSoftResetEnabled = state;
            ToViews(v => v.actSetSoftResetEnabled(state));
            // If soft reset is disabled while it is the chosen mode, the mode falls back to
            // "Reset".
            if (!state && acquireMode == "SoftReset")
                actSetAcquireMode("Reset");
            UpdateEnables();
        }

        /// <summary>
        /// These only store the flag; unlike the act methods above, no view is told.
        /// </summary>
        public Int32 actSetPartialProgram(bool value) { options.fPartialProgram = value; return S_OK; }
        public Int32 actSetEraseFlash(bool value) { options.fEraseFlash = value; return S_OK; }
        public Int32 actSetClearEEPROM(bool value) { options.fClearEEPROM = value; return S_OK; }
        public Int32 actSetChipLock(bool value) { options.fChipLock = value; return S_OK; }

        /// <summary>
        /// The plainest dialog: one check box per programmer option.
        /// </summary>
        public void actProgrammerOptions()
        {
            // The two arrays and the GetItemChecked indices below must stay in the same order:
            // index 0 is partial program, index 7 the firmware pop-up.
            string[] names = { "Partial program (no erase)", "Erase flash before programming", "Clear EEPROM", "Lock the chip after programming", "Ask before locking the chip", "Reset the target after programming", "Upgrade firmware automatically", "Offer firmware upgrades in a pop-up" };
            bool[] values = { options.fPartialProgram, options.fEraseFlash, options.fClearEEPROM, options.fChipLock, options.fPopupChipLock, options.fAutoReset, options.fAutoUpdate, options.fPopup };
            using (Form dialog = new Form())
            {
                CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
                for (int i = 0; i < names.Length; i++)
                    list.Items.Add(names[i], values[i]);
                Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                dialog.Controls.Add(list);
                dialog.Controls.Add(ok);
                dialog.AcceptButton = ok;
                dialog.Text = "Programmer Options";
                dialog.ClientSize = new Size(300, 180);
                dialog.StartPosition = FormStartPosition.CenterParent;
                // Closing the dialog any other way leaves every option unchanged.
                if (dialog.ShowDialog(frmMain) != DialogResult.OK)
                    return;
                options.fPartialProgram = list.GetItemChecked(0);
                options.fEraseFlash = list.GetItemChecked(1);
                options.fClearEEPROM = list.GetItemChecked(2);
                options.fChipLock = list.GetItemChecked(3);
                options.fPopupChipLock = list.GetItemChecked(4);
                options.fAutoReset = list.GetItemChecked(5);
                options.fAutoUpdate = list.GetItemChecked(6);
                options.fPopup = list.GetItemChecked(7);
            }
        }

        #endregion

        #region Power

        /// <summary>
        /// The programmer can supply any of its voltages, unless it has no power supply.
        /// </summary>
        public bool actCanApplyVoltageSource(enumVoltages source)
        {
            // With no port open every voltage is accepted, so an offline choice is kept and given
            // to the programmer when a port opens.
            return programmer == null || programmer.CanSupplyPower;
        }

        public void actSetVoltageSource(enumVoltages source)
        {
            if (!actCanApplyVoltageSource(source))
            {
                Error("Voltage", "This programmer has no power supply");
                return;
            }
            // Stored even without a port; actSetActivePort applies it to the next programmer.
            voltage = source;
            if (programmer != null)
                programmer.Voltage = source;
            ToViews(v => v.actSetVoltageSource(source));
            ShowPower();
        }

        public void actSetPower(bool state)
        {
            // A false result from SetPower is reported as a programmer without a power supply.
            if (programmer == null || !programmer.SetPower(state))
            {
                Error("Power", programmer == null ? "No port is open" : "This programmer has no power supply");
                return;
            }
            Log("Power", state ? "On" : "Off", LogRowType.INFORMATION);
            ShowPower();
        }

        public Int32 actTogglePower()
        {
            // The target state is the inverse of the current one, and success means the programmer
            // now reports it. Example: powered, asked to turn off, still powered afterwards →
            // E_FAIL.
            bool state = !GetStatus(enumStatusBar.POWERED);
            actSetPower(state);
            return GetStatus(enumStatusBar.POWERED) == state ? S_OK : E_FAIL;
        }

        /// <summary>
        /// power: 0 when the target's supply is good, 2 when it is bad.
        /// </summary>
        public Int32 GetPower(out Int32 power)
        {
            // 0 when the programmer reports a voltage above zero, otherwise 2, including when no
            // port is open, in which case the result is also E_FAIL.
            power = (programmer != null && programmer.GetVoltage() > 0) ? 0 : 2;
            return programmer == null ? Error("Power", "No port is open") : S_OK;
        }

        public bool GetStatus(enumStatusBar whatStatus)
        {
            switch (whatStatus)
            {
                // Power and connection come from the programmer itself; only the remaining values
                // use opStatus.
                case enumStatusBar.POWERED: return programmer != null && programmer.Power;
                // Also true when no port is open, because POWERED is then false.
                case enumStatusBar.NOT_POWERED: return !GetStatus(enumStatusBar.POWERED);
                case enumStatusBar.POWER_DISABLED: return programmer != null && !programmer.CanSupplyPower;
                case enumStatusBar.CONNECTED: return programmer != null;
                case enumStatusBar.NOT_CONNECTED: return programmer == null;
                default: return opStatus == whatStatus;
            }
        }

        #endregion

        #region Log, view and help

        public void actSetLogData(string actions, string results, LogRowType rowType, bool showTime)
        {
            // Besides the views, a set statusHandler receives the row type as an int and "action:
            // result". Example: Log("Power", "On", INFORMATION) gives "Power: On".
            ToViews(v => v.actSetLogData(actions, results, rowType, showTime));
            if (statusHandler != null)
                statusHandler((int)rowType, actions + ": " + results);
        }

        public void actSetLogLink(string actions, string results) { ToViews(v => v.actSetLogLink(actions, results)); }
        public void actSetLogRange(string[][] rows) { ToViews(v => v.actSetLogRange(rows)); }

        public void actSetLogColumnWidth(Int32 column, Int32 width)
        {
            // Cached first so the width is saved by Finalize.
            CacheColumnWidth(column, width);
            ToViews(v => v.actSetLogColumnWidth(column, width));
        }

        public void actLogGridSetSelection(Int32[] rows) { ToViews(v => v.actLogGridSetSelection(rows)); }
        public void actLogGridClear() { ToViews(v => v.actLogGridClear()); }

        public void actLogGridCopy(string str)
        {
            // Clipboard.SetText throws on an empty string, so empty text is ignored.
            if (str.Length > 0)
                Clipboard.SetText(str);
        }

        public void actLogGridCopyAll()
        {
            // Only the active view copies its log; the others are not asked.
            OnUiThread(delegate { activeView.actLogGridCopyAll(); });
        }

        public void actLogGridSave(string str)
        {
            // The file is overwritten, and any I/O error becomes an error row instead of an
            // exception.
            try
            {
                File.WriteAllText(GetLogFile(), str);
                Log("Log", "Saved to " + GetLogFile(), LogRowType.INFORMATION);
            }
            catch (Exception ex)
            {
                Error("Log", ex.Message);
            }
        }

        public void actLogGridSaveAs(string str)
        {
            // The dialog starts at the current log file; the chosen name is cached, so later plain
            // saves and the saved settings use it.
            frmMain.saveFileDialog.FileName = GetLogFile();
            if (frmMain.saveFileDialog.ShowDialog(frmMain) != DialogResult.OK)
                return;
            CacheLogFile(frmMain.saveFileDialog.FileName);
            actLogGridSave(str);
        }

        public void actToolBarShow(bool state)
        {
            fToolBarVisible = state;
            ToViews(v => v.actToolBarShow(state));
        }

        public void actStatusBarShow(bool state)
        {
            fStatusBarVisible = state;
            ToViews(v => v.actStatusBarShow(state));
        }

        /// <summary>
        /// Keeps the chosen view; it is shown when such a view is registered.
        /// </summary>
        public void actSetView(enumViews view)
        {
            // The choice is cached even when no such view is registered, so it is saved and tried
            // again at the next start.
            CacheView(view);
            SetActiveView(view);
            ToViews(v => v.actSetView(view));
        }

        public void actHelp()
        {
            MessageBox.Show(frmMain, "Choose the port, the protocol and the device, load a HEX file (File > Open), then Program and Verify.\r\n" +
                "The log's right-click menu copies, saves and clears it.", "Help", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public void actAboutBox()
        {
            int major, minor, patch, build, critical;
            // Reads the locally installed version numbers to show in the dialog.
            WebUpdate.GetPPversionLocal(WebUpdate.GetLocalVersionPath(), out major, out minor, out patch, out build, out critical);
            MessageBox.Show(frmMain, string.Format("{0}\r\nVersion {1}.{2}.{3}.{4}", frmMain.Text, major, minor, patch, build), "About", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public void actDocumentsLoad()
        {
            if (frmMain.openDocsDialog.ShowDialog(frmMain) != DialogResult.OK)
                return;
            try
            {
                // Off Windows the desktop's opener is xdg-open; Mono's shell execute does not reach it for a file.
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                    Process.Start("xdg-open", "\"" + frmMain.openDocsDialog.FileName + "\"");
                else
                    Process.Start(frmMain.openDocsDialog.FileName);
            }
            catch (Exception ex)
            {
                Error("Documents", ex.Message);
            }
        }

        public void actExit()
        {
            frmMain.Close();
        }

        #endregion

        #region View actions handed on to the views

        /// <summary>
        /// The methods below only hand the call to every view, with IsDocActive true and on the
        /// main form's thread.
        /// </summary>
        public void actLoadPortList(string[] list) { ToViews(v => v.actLoadPortList(list)); }
        public void actAddProgrammerToList(string progName) { ToViews(v => v.actAddProgrammerToList(progName)); }
        public void actRemoveProgrammerFromList(string progName) { ToViews(v => v.actRemoveProgrammerFromList(progName)); }
        public void actLoadFamilyList(string[] list) { ToViews(v => v.actLoadFamilyList(list)); }
        public void actLoadDeviceList(string[] list) { ToViews(v => v.actLoadDeviceList(list)); }
        public void actShowPowerStatus(string status) { ToViews(v => v.actShowPowerStatus(status)); }
        public void actShowVoltageValue(Int32 voltage, bool valid) { ToViews(v => v.actShowVoltageValue(voltage, valid)); }
        public void actUpdateProgressBar(Int32 value, Int32 max) { ToViews(v => v.actUpdateProgressBar(value, max)); }
        public void actShowExecutionTime(Int32 time) { ToViews(v => v.actShowExecutionTime(time)); }
        public void actSetReadToolTip(Int32 readType) { ToViews(v => v.actSetReadToolTip(readType)); }
        public void actUpdateGUIHexFileList(List<string> hexFileList, List<string> truncatedHexFileList, List<string> modifiedTimeList) { ToViews(v => v.actUpdateGUIHexFileList(hexFileList, truncatedHexFileList, modifiedTimeList)); }

        /// <summary>
        /// The enables are recomputed before the views receive the new status, then the status bar
        /// is repainted.
        /// </summary>
        public void actEventConnectionStatus(Int32 status)
        {
            UpdateEnables();
            ToViews(v => v.actEventConnectionStatus(status));
            RepaintStatusBar();
        }

        public void actEventHexFilePresence(bool status)
        {
            // The HEX state drives Program, Verify, Patch and Load-from-HEX, so the enables are
            // recomputed before the event is passed on.
            UpdateEnables();
            ToViews(v => v.actEventHexFilePresence(status));
        }

        public void actEnableAcquireModes(bool state) { ToViews(v => v.actEnableAcquireModes(state)); }
        public void actEnableAcquireReset(bool state) { ToViews(v => v.actEnableAcquireReset(state)); }
        public void actEnableAcquireSoftReset(bool state) { ToViews(v => v.actEnableAcquireSoftReset(state)); }
        public void actEnableAcquirePowerCycle(bool state) { ToViews(v => v.actEnableAcquirePowerCycle(state)); }
        public void actEnableAcquirePowerDetect(bool state) { ToViews(v => v.actEnableAcquirePowerDetect(state)); }
        public void actEnableTogglePower(bool state) { ToViews(v => v.actEnableTogglePower(state)); }
        public void actEnableUpgradeFirmware(bool state) { ToViews(v => v.actEnableUpgradeFirmware(state)); }
        public void actEnableProgram(bool state) { ToViews(v => v.actEnableProgram(state)); }
        public void actEnableRead(bool state) { ToViews(v => v.actEnableRead(state)); }
        public void actEnableReadToHex(bool state) { ToViews(v => v.actEnableReadToHex(state)); }
        public void actEnableChecksum(bool state) { ToViews(v => v.actEnableChecksum(state)); }
        public void actEnableVerify(bool state) { ToViews(v => v.actEnableVerify(state)); }
        public void actEnableEraseAll(bool state) { ToViews(v => v.actEnableEraseAll(state)); }
        public void actEnableEraseBlock(bool state) { ToViews(v => v.actEnableEraseBlock(state)); }
        public void actEnableCustomChecksum(bool state) { ToViews(v => v.actEnableCustomChecksum(state)); }
        public void actEnablePatch(bool state) { ToViews(v => v.actEnablePatch(state)); }
        public void actEnableVerificationOption(bool state) { ToViews(v => v.actEnableVerificationOption(state)); }
        public void actEnableAutoChipDetectionOption(bool state) { ToViews(v => v.actEnableAutoChipDetectionOption(state)); }
        public void actEnableAbort(bool state) { ToViews(v => v.actEnableAbort(state)); }
        public void actEnableFileLoad(bool state) { ToViews(v => v.actEnableFileLoad(state)); }
        public void actEnableRecentFileList(bool state) { ToViews(v => v.actEnableRecentFileList(state)); }
        public void actEnableConnect(bool state) { ToViews(v => v.actEnableConnect(state)); }
        public void actEnablePortList(bool state) { ToViews(v => v.actEnablePortList(state)); }
        public void actEnableFamilyList(bool state) { ToViews(v => v.actEnableFamilyList(state)); }
        public void actEnableDeviceList(bool state) { ToViews(v => v.actEnableDeviceList(state)); }
        public void actEnableProtocol(bool state) { ToViews(v => v.actEnableProtocol(state)); }
        public void actEnableVoltage(bool state) { ToViews(v => v.actEnableVoltage(state)); }
        public void actEnableSWD(bool state) { ToViews(v => v.actEnableSWD(state)); }
        public void actEnableJTAG(bool state) { ToViews(v => v.actEnableJTAG(state)); }
        public void actEnableISSP(bool state) { ToViews(v => v.actEnableISSP(state)); }
        public void actEnableI2C(bool state) { ToViews(v => v.actEnableI2C(state)); }
        public void actEnable50V(bool state) { ToViews(v => v.actEnable50V(state)); }
        public void actEnable33V(bool state) { ToViews(v => v.actEnable33V(state)); }
        public void actEnable25V(bool state) { ToViews(v => v.actEnable25V(state)); }
        public void actEnable18V(bool state) { ToViews(v => v.actEnable18V(state)); }
        public void actEnableJtagTab(bool state) { ToViews(v => v.actEnableJtagTab(state)); }
        public void actEnableClock(bool state) { ToViews(v => v.actEnableClock(state)); }
        public void actEnableConnector(bool state) { ToViews(v => v.actEnableConnector(state)); }
        public void actEnableMemoryTree(bool state) { ToViews(v => v.actEnableMemoryTree(state)); }
        public void actEnableMemoryLoadFromHex(bool state) { ToViews(v => v.actEnableMemoryLoadFromHex(state)); }
        public void actEnableMemoryScanDevice(bool state) { ToViews(v => v.actEnableMemoryScanDevice(state)); }
        public void actEnableProgrammerOptions(bool state) { ToViews(v => v.actEnableProgrammerOptions(state)); }

        #endregion

        #region IDocumentData

        /// <summary>
        /// The Cache methods only set fields: unlike the act methods they notify neither the views
        /// nor the programmer, and the values reach storage at Finalize.
        /// </summary>
        public string GetAcquireMode() { return acquireMode; }
        public void CacheAcquireMode(string mode) { acquireMode = mode; }
        public bool GetVerificationOption() { return fVerification; }
        public void CacheVerificationOption(bool state) { fVerification = state; }
        public bool GetAutoChipDetectionOption() { return fAutoDetection; }
        public void CacheAutoChipDetectionOption(bool state) { fAutoDetection = state; }
        public enumVoltages GetPowerVoltage() { return voltage; }
        public void CachePowerVoltage(enumVoltages source) { voltage = source; }
        public enumInterfaces GetProtocol() { return protocol; }
        public void CacheProtocol(enumInterfaces protocol) { this.protocol = protocol; }
        public enumFrequencies GetProtocolClock() { return clock; }
        public void CacheProtocolClock(enumFrequencies clock) { this.clock = clock; }
        public bool GetAutoReset() { return options.fAutoReset; }
        public void CacheAutoReset(bool state) { options.fAutoReset = state; }
        public bool GetPartialProgram() { return options.fPartialProgram; }
        public void CachePartialProgram(bool state) { options.fPartialProgram = state; }
        public bool GetClearEEPROM() { return options.fClearEEPROM; }
        public void CacheClearEEPROM(bool state) { options.fClearEEPROM = state; }
        public bool GetFwAutoUpdate() { return options.fAutoUpdate; }
        public void CacheFwAutoUpdate(bool state) { options.fAutoUpdate = state; }
        public bool GetFwShowPopup() { return options.fPopup; }
        public void CacheFwShowPopup(bool state) { options.fPopup = state; }
        public Int32 GetStrict() { return strict; }
        public void CacheStrict(Int32 value) { strict = value; }

        public string GetFamilyName() { return familyName; }
        /// <summary>
        /// Sets only the current name; the per-protocol memory used by actSetProtocol is not
        /// changed.
        /// </summary>
        public void CacheFamilyName(string name) { familyName = name; }
        public string GetDeviceName() { return deviceName; }
        public void CacheDeviceName(string name) { deviceName = name; }
        /// <summary>
        /// Each protocol pair reads or writes that protocol's entry in the remembered family and
        /// device maps.
        /// </summary>
        public string GetFamilyISSP() { return Get(familyByProtocol, enumInterfaces.ISSP); }
        public void CacheFamilyISSP(string name) { familyByProtocol[enumInterfaces.ISSP] = name; }
        public string GetDeviceISSP() { return Get(deviceByProtocol, enumInterfaces.ISSP); }
        public void CacheDeviceISSP(string name) { deviceByProtocol[enumInterfaces.ISSP] = name; }
        public string GetFamilyJTAG() { return Get(familyByProtocol, enumInterfaces.JTAG); }
        public void CacheFamilyJTAG(string name) { familyByProtocol[enumInterfaces.JTAG] = name; }
        public string GetDeviceJTAG() { return Get(deviceByProtocol, enumInterfaces.JTAG); }
        public void CacheDeviceJTAG(string name) { deviceByProtocol[enumInterfaces.JTAG] = name; }
        public string GetFamilySWD() { return Get(familyByProtocol, enumInterfaces.SWD); }
        public void CacheFamilySWD(string name) { familyByProtocol[enumInterfaces.SWD] = name; }
        public string GetDeviceSWD() { return Get(deviceByProtocol, enumInterfaces.SWD); }
        public void CacheDeviceSWD(string name) { deviceByProtocol[enumInterfaces.SWD] = name; }
        public string GetFamilyI2C() { return Get(familyByProtocol, enumInterfaces.I2C); }
        public void CacheFamilyI2C(string name) { familyByProtocol[enumInterfaces.I2C] = name; }
        public string GetDeviceI2C() { return Get(deviceByProtocol, enumInterfaces.I2C); }
        public void CacheDeviceI2C(string name) { deviceByProtocol[enumInterfaces.I2C] = name; }

        public string GetHexFile() { return hexFile; }
        public void CacheHexFile(string hexFile) { this.hexFile = hexFile; }
        public List<string> GetHexFileList() { return recentFiles.GetFileList(); }
        /// <summary>
        /// Replaces recentFiles' list; the views see it only after the next UpdateHexFileList.
        /// </summary>
        public void CacheHexFileList(List<string> hexFileList) { recentFiles.SetFileList(hexFileList); }
        public string GetReadToHexFile() { return readToHexFile; }
        public void CacheReadToHexFile(string hexFile) { readToHexFile = hexFile; }
        public HexReadType GetReadToHexFileType() { return readToHexType; }
        public void CacheReadToHexFileType(HexReadType hexFile) { readToHexType = hexFile; }
        public bool GetReadLastOpType() { return fReadLastOp; }
        public void CacheReadLastOpType(bool state) { fReadLastOp = state; }

        public void GetMemList(out List<CyMemBase> memTypesList, out bool isScannedFromHex)
        {
            // The caller receives the document's own list, not a copy, so changes to it show up
            // here.
            memTypesList = memList;
            isScannedFromHex = fMemListFromHex;
        }

        public JTAG_BUS GetJtagBus() { return jtagBus; }
        public void CacheJtagBus(JTAG_BUS jtagBus) { this.jtagBus = jtagBus; }

        public string GetLastError() { return lastError; }
        public Int32 GetLastOpResult() { return lastOpResult; }
        public Int32 GetLastOpTime() { return lastOpTime; }

        /// <summary>
        /// The log file chosen with Save As, or a default one in the user's documents.
        /// </summary>
        public string GetLogFile()
        {
            // Empty or null, including an empty string read from settings, selects
            // PSoC_Programmer_Log.txt in the user's documents folder.
            return string.IsNullOrEmpty(logFile) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "PSoC_Programmer_Log.txt") : logFile;
        }

        public void CacheLogFile(string logFile) { this.logFile = logFile; }
        public string GetGridLogData() { return gridLogData; }
        public void CacheGridLogData(string data) { gridLogData = data; }
        /// <summary>
        /// Only columns 0 and 1 exist; any other index throws IndexOutOfRangeException.
        /// </summary>
        public Int32 GetColumnWidth(Int32 column) { return columnWidths[column]; }
        public void CacheColumnWidth(Int32 column, Int32 width) { columnWidths[column] = width; }
        public bool GetToolBarVisibility() { return fToolBarVisible; }
        public void CacheToolBarVisibility(bool state) { fToolBarVisible = state; }
        public bool GetStatusBarVisibility() { return fStatusBarVisible; }
        public void CacheStatusBarVisibility(bool state) { fStatusBarVisible = state; }
        /// <summary>
        /// The stored view name, which can differ from the active view when no view with that name
        /// is registered.
        /// </summary>
        public enumViews GetView() { return view; }
        public void CacheView(enumViews view) { this.view = view; }
        /// <summary>
        /// Only used for sizeable views; SetActiveView raises it to the view's minimum when
        /// applying it.
        /// </summary>
        public Int32 GetSizeableViewWidth() { return sizeableViewWidth; }
        public void CacheSizeableViewWidth(Int32 width) { sizeableViewWidth = width; }
        public Int32 GetSizeableViewHeight() { return sizeableViewHeight; }
        public void CacheSizeableViewHeight(Int32 height) { sizeableViewHeight = height; }

        #endregion
    }
}
