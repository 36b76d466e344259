using System;
using System.Collections.Generic;
using RemoteTester;
using System.Windows.Forms;
using System.IO;
using PP_COM_Wrapper;
using ProgrammerLibrary;

namespace PSoC_Programmer
{
    /// <summary>
    /// Sync calls from RemoteTester assembly to the programmer
    /// </summary>
    public class RemoteTester : System.MarshalByRefObject, IRemoteTester
    {
        private FormMain formMain;
        private IDocument doc;

        public RemoteTester()
        {
            formMain = Program.frmMain;
            // The document is taken once, at construction, from the form that exists then.
            // Program.frmMain must already be created before any remote instance exists.
            doc = formMain.GetDocument();
        }

        /// <summary>
        /// Establish if the document is busy doing a job
        /// </summary>
        private bool IsBusy()
        {
            // The cast assumes the concrete Document type. Any other IDocument implementation
            // would give null here and throw.
            return ((doc as Document).IsBusy() == true);
        }

        /// <summary>
        /// Wait while the document is busy
        /// </summary>
        private void WaitWhileBusy()
        {
            // DoEvents keeps the message loop running during the wait. When this runs on the UI
            // thread through Invoke, the document's job and its completion can then be processed;
            // without it the loop would wait on work that can never run.
            while (IsBusy() == true)
            {
                Application.DoEvents();
                // The 10 ms sleep stops the poll from spinning a core. It also sets how coarse the
                // wait is, so a job may be seen as finished up to about 10 ms late.
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Toggles the target power
        /// </summary>
        public int TogglePower()
        {
            return doc.actTogglePower();
        }

        /// <summary>
        /// Establish connection with to a port
        /// (Used also for KitProg in AutoDetection mode)
        /// </summary>
        /// <param name="port">port name</param>
        public int OpenPort(string port)
        {
            if (formMain.InvokeRequired == true)
            {
                // Remoting calls arrive on a worker thread. Invoke moves the call onto the form's
                // thread and blocks until it returns, unboxing the int result.
                return (int)formMain.Invoke(new DelegateOneStringParam(this.Synced_OpenPort), port);
            }
            else
            {
                return Synced_OpenPort(port);
            }
        }

        /// <summary>
        /// Synced core for OpenPort
        /// (Used also for KitProg in AutoDetection mode)
        /// </summary>
        private int Synced_OpenPort(string port)
        {
            return doc.actSetActivePort(port);
        }

        /// <summary>
        /// Disconnect the port
        /// </summary>
        public int DisconnectPort()
        {
            if (formMain.InvokeRequired == true)
            {
                return (int)formMain.Invoke(new DelegateNoParam(this.Synced_DisconnectPort));
            }
            else
            {
                return Synced_DisconnectPort();
            }
        }

        /// <summary>
        /// Synced core for DisconnectPort
        /// </summary>
        private int Synced_DisconnectPort()
        {
            doc.actDisconnectPort();
            // Always returns 0, whatever happened during the disconnect.
            return 0;
        }

        /// <summary>
        /// Get the opened port name
        /// </summary>
        /// <param name="port">port name</param>
        public int GetOpenedPort(out string port)
        {
            // When no port is open, this returns an empty name and still returns 0. Callers must
            // check the string, not the code.
            port = doc.IsPortOpened() ? doc.GetPortName() : string.Empty;
            return 0;
        }

        /// <summary>
        /// Program all
        /// </summary>
        public int ProgramAll()
        {
            if (formMain.InvokeRequired == true)
            {
                return (int)formMain.Invoke(new DelegateNoParam(this.Synced_Program));
            }
            else
            {
                return Synced_Program();
            }
        }

        /// <summary>
        /// Synced core for Program
        /// </summary>
        private int Synced_Program()
        {
            // actProgram only starts the job. The wait must come before GetLastOpResult, or the
            // result would belong to the previous operation.
            doc.actProgram();
            WaitWhileBusy();

            return doc.GetLastOpResult();
        }

        /// <summary>
        /// Verify all
        /// </summary>
        public int Verify()
        {
            if (formMain.InvokeRequired == true)
            {
                return (int)formMain.Invoke(new DelegateNoParam(this.Synced_Verify));
            }
            else
            {
                return Synced_Verify();
            }
        }

        /// <summary>
        /// Synced core for Verify
        /// </summary>
        private int Synced_Verify()
        {
            doc.actVerify();
            WaitWhileBusy();

            return doc.GetLastOpResult();
        }

        /// <summary>
        /// Checksum
        /// </summary>
        public int Checksum()
        {
            // Unlike the Invoke-wrapped calls, this one runs on the caller's thread. The busy wait
            // then pumps messages from a thread other than the UI thread.
            doc.actChecksum();
            WaitWhileBusy();

            return doc.GetLastOpResult();
        }

        /// <summary>
        /// Read
        /// </summary>
        public int Read()
        {
            doc.actRead();
            WaitWhileBusy();

            return doc.GetLastOpResult();
        }

        /// <summary>
        /// ReadToHex
        /// </summary>
        public int ReadToHex()
        {
            // Output path and file type come from values cached earlier by SetReadHexFile and
            // SetReadHexFileType. Set those before calling this.
            doc.actReadToHex(doc.GetReadToHexFile(), doc.GetReadToHexFileType());
            WaitWhileBusy();

            return doc.GetLastOpResult();
        }

        /// <summary>
        /// Erases all memories
        /// </summary>
        public int EraseAll()
        {
            doc.actEraseAll();
            WaitWhileBusy();

            return doc.GetLastOpResult();
        }

        /// <summary>
        /// Erases a block from a memory
        /// </summary>
        /// <param name="bank">Bank: Only for flash, associate to bank, ignored for other memories</param>
        /// <param name="block">Block: Only for flash, associate to block; for other memories the operation is per memory, not per block; change view before with SetView(enumViews.TABLE_MEM_PERSPECTIVE) to select the memory</param>
        public int EraseBlock(int bank, int block)
        {
            // The interface takes bank then block, but the document takes block then bank. Keep
            // this swap if either signature changes.
            doc.actEraseBlock(block, bank);
            WaitWhileBusy();

            return doc.GetLastOpResult();
        }

        /// <summary>
        /// The custom checksum getters and setters below pass straight to the document without
        /// marshalling or waiting.
        /// </summary>
        public List<UInt32[]> GetCustomChecksumAddressRanges()
        {
            return doc.GetCustomChecksumAddressRanges();
        }

        public bool GetCustomChecksumIsIncludeRanges()
        {
            return doc.GetCustomChecksumIsIncludeRanges();
        }

        public UInt32 GetCustomChecksumMask()
        {
            return doc.GetCustomChecksumMask();
        }

        public int GetCustomChecksumResults(out List<UInt32[]> checksumRanges, out UInt32[] checksumTotal)
        {
            return doc.GetCustomChecksumResults(out checksumRanges, out checksumTotal);
        }

        public int SetCustomChecksumAddressRanges(List<UInt32[]> addressRanges)
        {
            return doc.actSetCustomChecksumAddressRanges(addressRanges);
        }

        public int SetCustomChecksumIsIncludeRanges(bool isIncludeRanges)
        {
            return doc.actSetCustomChecksumIsIncludeRanges(isIncludeRanges);
        }

        public int SetCustomChecksumMask(UInt32 checksumMask)
        {
            return doc.actSetCustomChecksumMask(checksumMask);
        }

        /// <summary>
        /// Checksum the memory with the customization values
        /// </summary>
        public int CustomChecksum()
        {
            doc.actCustomChecksum();
            WaitWhileBusy();

            return doc.GetLastOpResult();
        }

        /// <summary>
        /// Patch the internal flash
        /// </summary>
        public int Patch()
        {
            doc.actPatch();
            WaitWhileBusy();

            return doc.GetLastOpResult();
        }

        /// <summary>
        /// Update the USB KitProg firmware with latest version.
        /// The USB firmware upgrade is only supported with
        /// KitProg devices connected to USB ports.
        /// For other USB devices (like MiniProg1), the firmware
        /// is updated with the corresponding MiniProg1 upgrade utilities.
        /// </summary>
        public int UpgradeFirmware()
        {
            if (formMain.InvokeRequired == true)
            {
                return (int)formMain.Invoke(new DelegateNoParam(this.Synced_UpgradeFirmware));
            }
            else
            {
                return Synced_UpgradeFirmware();
            }
        }

        /// <summary>
        /// Synced core for UpgradeFirmware
        /// </summary>
        private int Synced_UpgradeFirmware()
        {
            doc.actUpgradeFirmware();
            WaitWhileBusy();

            return doc.GetLastOpResult();
        }

        /// <summary>
        /// Abort
        /// </summary>
        public int Abort()
        {
            if (formMain.InvokeRequired == true)
            {
                return (int)formMain.Invoke(new DelegateNoParam(this.Synced_Abort));
            }
            else
            {
                return Synced_Abort();
            }
        }

        /// <summary>
        /// Synced core for Abort
        /// </summary>
        private int Synced_Abort()
        {
            // Abort does not wait for the busy state to clear, so the aborted job may still be
            // running when this returns.
            doc.actAbort();
            return 0;
        }

        /// <summary>
        /// Load the memlist from the device
        /// </summary>
        public int ScanMemListFromDevice()
        {
            if (formMain.InvokeRequired == true)
            {
                return (int)formMain.Invoke(new DelegateNoParam(this.Synced_ScanMemListFromDevice));
            }
            else
            {
                return Synced_ScanMemListFromDevice();
            }
        }

        /// <summary>
        /// Synced core for ScanMemListFromDevice
        /// </summary>
        private int Synced_ScanMemListFromDevice()
        {
            // The return value is always 0, whatever the scan result. Any failure has to be read
            // through GetLastError or GetLastOpResult.
            doc.actScanMemListFromDevice();
            WaitWhileBusy();

            return 0;
        }

        /// <summary>
        /// Load the memlist from the hex file
        /// </summary>
        public int ScanMemListFromHex()
        {
            if (formMain.InvokeRequired == true)
            {
                return (int)formMain.Invoke(new DelegateNoParam(this.Synced_ScanMemListFromHex));
            }
            else
            {
                return Synced_ScanMemListFromHex();
            }
        }

        /// <summary>
        /// Synced core for ScanMemListFromHex
        /// </summary>
        private int Synced_ScanMemListFromHex()
        {
            // The return value is always 0, whatever the scan result.
            doc.actScanMemListFromHex();
            WaitWhileBusy();

            return 0;
        }

        /// <summary>
        /// Gets Memlist
        /// </summary>
        public int GetMemList(out List<ProgrammerLibrary.MemDescriptors.CyMemBase> memTypesList, out bool isScannedFromHex)
        {
            doc.GetMemList(out memTypesList, out isScannedFromHex);
            return 0;
        }

        /// <summary>
        /// Sets Memlist
        /// </summary>
        public int SetMemList(List<ProgrammerLibrary.MemDescriptors.CyMemBase> memTypesList, bool isScannedFromHex)
        {
            if (formMain.InvokeRequired == true)
            {
                return (int)formMain.Invoke(new DelegateSetMemList(this.Synced_SetMemList), memTypesList, isScannedFromHex);
            }
            else
            {
                return Synced_SetMemList(memTypesList, isScannedFromHex);
            }
        }

        /// <summary>
        /// Synced core for SetMemList
        /// </summary>
        private int Synced_SetMemList(List<ProgrammerLibrary.MemDescriptors.CyMemBase> memTypesList, bool isScannedFromHex)
        {
            // The third argument is always false for remote calls. This always returns 0 after the
            // document is idle.
            doc.actSetMemList(memTypesList, isScannedFromHex, false);
            WaitWhileBusy();

            return 0;
        }

        /// <summary>
        /// Set the hex file, with fill of the programming array
        /// </summary>
        /// <param name="hexFile">File path</param>
        public int SetHexFile(string hexFile)
        {
            if (formMain.InvokeRequired == true)
            {
                return (int)formMain.Invoke(new DelegateOneStringParam(this.Synced_SetHexFile), hexFile);
            }
            else
            {
                return Synced_SetHexFile(hexFile);
            }
        }

        /// <summary>
        /// Synced core for SetHexFile
        /// </summary>
        private int Synced_SetHexFile(string hexFile)
        {
            // No busy wait here. The result is read straight after the call, so it reflects only
            // what actSetHexFile finished synchronously.
            doc.actSetHexFile(hexFile);
            return doc.GetLastOpResult();
        }

        /// <summary>
        /// Set Active Family
        /// </summary>
        /// <param name="family">Family name</param>
        public int SetActiveFamily(string family)
        {
            if (formMain.InvokeRequired == true)
            {
                return (int)formMain.Invoke(new DelegateOneStringParam(this.Synced_SetActiveFamily), family);
            }
            else
            {
                return Synced_SetActiveFamily(family);
            }
        }

        /// <summary>
        /// Synced core for SetActiveFamily
        /// </summary>
        private int Synced_SetActiveFamily(string family)
        {
            // The document's outcome is discarded and 0 is always returned. The same holds for the
            // other option setters below.
            doc.actSetActiveFamily(family);
            return 0;
        }

        /// <summary>
        /// Set Active Device
        /// </summary>
        /// <param name="device">Device name</param>
        public int SetActiveDevice(string device)
        {
            if (formMain.InvokeRequired == true)
            {
                return (int)formMain.Invoke(new DelegateOneStringParam(this.Synced_SetActiveDevice), device);
            }
            else
            {
                return Synced_SetActiveDevice(device);
            }
        }

        /// <summary>
        /// Synced core for SetActiveDevice
        /// </summary>
        private int Synced_SetActiveDevice(string device)
        {
            doc.actSetActiveDevice(device);
            return 0;
        }

        /// <summary>
        /// Set Acquire Mode
        /// </summary>
        /// <param name="mode">Acquire Mode</param>
        public int SetAcquireMode(string mode)
        {
            if (formMain.InvokeRequired == true)
            {
                return (int)formMain.Invoke(new DelegateOneStringParam(this.Synced_SetAcquireMode), mode);
            }
            else
            {
                return Synced_SetAcquireMode(mode);
            }
        }

        /// <summary>
        /// Synced core for SetAcquireMode
        /// </summary>
        private int Synced_SetAcquireMode(string mode)
        {
            doc.actSetAcquireMode(mode);
            return 0;
        }

        /// <summary>
        /// Set Verification Option (only for TSG5 and beyond)
        /// </summary>
        /// <param name="state">
        /// true  = Verification on
        /// false = Verification off
        /// </param>
        public int SetVerificationOption(bool state)
        {
            if (formMain.InvokeRequired == true)
            {
                return (int)formMain.Invoke(new DelegateOneBoolParam(this.Synced_SetVerificationOption), state);
            }
            else
            {
                return Synced_SetVerificationOption(state);
            }
        }

        /// <summary>
        /// Synced core for SetVerificationOption (only for TSG5 and beyond)
        /// </summary>
        private int Synced_SetVerificationOption(bool state)
        {
            doc.actSetVerificationOption(state);
            return 0;
        }

        /// <summary>
        /// Set AutoChip Detection Option (only for TSG5 and beyond)
        /// </summary>
        /// <param name="state">
        /// true  = AutoChipDetection on
        /// false = AutoChipDetection off
        /// </param>
        public int SetAutoChipDetectionOption(bool state)
        {
            if (formMain.InvokeRequired == true)
            {
                return (int)formMain.Invoke(new DelegateOneBoolParam(this.Synced_SetAutoChipDetectionOption), state);
            }
            else
            {
                return Synced_SetAutoChipDetectionOption(state);
            }
        }

        /// <summary>
        /// Synced core for SetAutoChipDetectionOption (only for TSG5 and beyond)
        /// </summary>
        private int Synced_SetAutoChipDetectionOption(bool state)
        {
            doc.actSetAutoChipDetectionOption(state);
            return 0;
        }

        /// <summary>
        /// Set Protocol Connector
        /// </summary>
        /// <param name="connector">connector number</param>
        public int SetProtocolConnector(int connector)
        {
            if (formMain.InvokeRequired == true)
            {
                return (int)formMain.Invoke(new DelegateOneIntParam(this.Synced_SetProtocolConnector), connector);
            }
            else
            {
                return Synced_SetProtocolConnector(connector);
            }
        }

        /// <summary>
        /// Synced core for SetProtocolConnector
        /// </summary>
        private int Synced_SetProtocolConnector(int connector)
        {
            doc.actSetProtocolConnector(connector);
            return doc.GetLastOpResult();
        }

        /// <summary>
        /// Set Clock Speed
        /// </summary>
        /// <param name="clock">clock speed value</param>
        public int SetClockSpeed(enumFrequencies clock)
        {
            if (formMain.InvokeRequired == true)
            {
                return (int)formMain.Invoke(new DelegateOneFrequencyParam(this.Synced_SetClockSpeed), clock);
            }
            else
            {
                return Synced_SetClockSpeed(clock);
            }
        }

        /// <summary>
        /// Synced core for SetClockSpeed
        /// </summary>
        private int Synced_SetClockSpeed(enumFrequencies clock)
        {
            doc.actSetClockSpeed(clock);
            return 0;
        }

        /// <summary>
        /// Set Protocol
        /// </summary>
        /// <param name="protocol">protocol</param>
        public int SetProtocol(enumInterfaces protocol)
        {
            if (formMain.InvokeRequired == true)
            {
                return (int)formMain.Invoke(new DelegateOneProtocolParam(this.Synced_SetProtocol), protocol);
            }
            else
            {
                return Synced_SetProtocol(protocol);
            }
        }

        /// <summary>
        /// Synced core for SetProtocol
        /// </summary>
        private int Synced_SetProtocol(enumInterfaces protocol)
        {
            doc.actSetProtocol(protocol);
            return 0;
        }

        /// <summary>
        /// Set Voltage Source
        /// </summary>
        /// <param name="source">Voltage Source</param>
        public int SetVoltageSource(enumVoltages source)
        {
            if (formMain.InvokeRequired == true)
            {
                return (int)formMain.Invoke(new DelegateOneVoltageParam(this.Synced_SetVoltageSource), source);
            }
            else
            {
                return Synced_SetVoltageSource(source);
            }
        }

        /// <summary>
        /// Synced core for SetVoltageSource
        /// </summary>
        private int Synced_SetVoltageSource(enumVoltages source)
        {
            doc.actSetVoltageSource(source);
            return 0;
        }

        /// <summary>
        /// Sets the JTAG chain values (only for Miniprog3 with JTAG)
        /// </summary>
        /// <param name="activeDevice">activeDevice in the chain</param>
        /// <param name="Ir">Ir</param>
        /// <param name="Dr">Dr</param>
        public int SetJtagChainConfig(int activeDevice, UInt16[] Ir, UInt16[] Dr)
        {
            if (formMain.InvokeRequired == true)
            {
                return (int)formMain.Invoke(new DelegatJtagConfig(this.Synced_SetJtagChainConfig), activeDevice, Ir, Dr);
            }
            else
            {
                return Synced_SetJtagChainConfig(activeDevice, Ir, Dr);
            }
        }

        /// <summary>
        /// Sync Core call for JTAG chain values (only for Miniprog3 with JTAG)
        /// </summary>
        /// <param name="activeDevice">activeDevice in the chain</param>
        /// <param name="Ir">Ir</param>
        /// <param name="Dr">Dr</param>
        private int Synced_SetJtagChainConfig(int activeDevice, UInt16[] Ir, UInt16[] Dr)
        {
            return doc.actJtagSetBusConfig(activeDevice, Ir, Dr);
        }

        /// <summary>
        /// These option setters run on the caller's thread with no Invoke, unlike
        /// SetVerificationOption and similar.
        /// </summary>
        public int SetPartialProgram(bool value)
        {
            return doc.actSetPartialProgram(value);
        }

        public int SetEraseFlash(bool value)
        {
            return doc.actSetEraseFlash(value);
        }

        public int SetClearEEPROM(bool value)
        {
            return doc.actSetClearEEPROM(value);
        }

        public int SetChipLock(bool value)
        {
            return doc.actSetChipLock(value);
        }

        /// <summary>
        /// This only caches the path for a later ReadToHex and touches no file. It always returns
        /// 0.
        /// </summary>
        public int SetReadHexFile(string filePath)
        {
            doc.CacheReadToHexFile(filePath);
            return 0;
        }

        /// <summary>
        /// Cached for a later ReadToHex. It always returns 0.
        /// </summary>
        public int SetReadHexFileType(HexReadType fileType)
        {
            doc.CacheReadToHexFileType(fileType);
            return 0;
        }

        /// <summary>
        /// Sets the active view
        /// </summary>
        /// <param name="view">view to activate</param>
        public int SetView(enumViews view)
        {
            if (formMain.InvokeRequired == true)
            {
                return (int)formMain.Invoke(new DelegateOneViewParam(this.Synced_SetView), view);
            }
            else
            {
                return Synced_SetView(view);
            }
        }

        /// <summary>
        /// Synced core for SetView
        /// </summary>
        private int Synced_SetView(enumViews view)
        {
            doc.actSetView(view);
            return 0;
        }

        /// <summary>
        /// Forces closing the application
        /// </summary>
        public int Exit()
        {
            // Exit is marshalled like the other calls. Closing the main form ends the program, so
            // after this returns the remote object may no longer be usable.
            if (formMain.InvokeRequired == true)
            {
                return (int)formMain.Invoke(new DelegateNoParam(this.Synced_Exit));
            }
            else
            {
                formMain.Close();
                return 0;
            }
        }

        /// <summary>
        /// Synced core for Exit
        /// </summary>
        private int Synced_Exit()
        {
            // Closing the form, not Application.Exit: Mono's Exit raises no FormClosed, which
            // saves the settings and closes the port.
            formMain.Close();
            return 0;
        }

        /// <summary>
        /// Get the JTAG devices list in the chain (only for Miniprog3 with JTAG)
        /// </summary>
        /// <param name="devices">devices list</param>
        public int JtagEnumerate(out string[] devices)
        {
            if (formMain.InvokeRequired == true)
            {
                object[] param = new object[1];
                // Control.Invoke passes the object array to the delegate, so the out parameter
                // comes back in param[0] and has to be copied out here. On a negative result,
                // callers get an empty array instead of whatever the slot holds.
                int result = (int)formMain.Invoke(new DelegateOutStrArr(this.Synced_JtagEnumerate), param);
                if (result >= 0)
                {
                    devices = (string[])param[0];
                }
                else
                {
                    devices = new string[0];
                }
                return result;
            }
            else
            {
                return Synced_JtagEnumerate(out devices);
            }
        }

        /// <summary>
        /// Sync Core call for JtagEnumerate
        /// </summary>
        /// <param name="devices">devices list</param>
        private int Synced_JtagEnumerate(out string[] devices)
        {
            return doc.actJtagEnumerateDevices(out devices);
        }

        /// <summary>
        /// Get the Last Operation Time
        /// </summary>
        public int GetLastOpTime()
        {
            return doc.GetLastOpTime();
        }

        /// <summary>
        /// Get the Last Error
        /// </summary>
        public string GetLastError()
        {
            return doc.GetLastError();
        }

        /// <summary>
        /// Get the Build Number
        /// </summary>
        /// <param name="Major">version major</param>
        /// <param name="Minor">version minor</param>
        /// <param name="Patch">version patch</param>
        /// <param name="Build">version build</param>
        public void GetBuildNo(out int Major, out int Minor, out int Patch, out int Build)
        {
            int critical;
            // Reads the version from the local version file rather than from a connected device.
            // The Critical output is discarded.
            WebUpdate.GetPPversionLocal(WebUpdate.GetLocalVersionPath(), out Major, out Minor, out Patch, out Build, out critical);
        }

        /// <summary>
        /// Gets the firmware version for the openned protocol
        /// </summary>
        /// <param name="version">version text</param>
        public int GetFirmwareVersion(out string version)
        {
            return doc.GetFirmwareVersion(out version);
        }

        /// <summary>
        /// Gets power level
        /// Power supply good = 0
        /// Power supply low = 1
        /// Power supply bad = 2
        /// </summary>
        /// <param name="power">value of power level</param>
        public int GetPower(out int power)
        {
            return doc.GetPower(out power);
        }

        /// <summary>
        /// Get the ports list
        /// (Used also for KitProg in AutoDetection mode)
        /// </summary>
        /// <param name="ports">ports list</param>
        public int GetPortList(out string[] ports)
        {
            return doc.GetPortList(out ports);
        }

        /// <summary>
        /// Gets the family list
        /// </summary>
        /// <returns>family list</returns>
        public string[] GetFamilyList()
        {
            return doc.GetFamilyList();
        }

        /// <summary>
        /// Gets the devices of a family
        /// </summary>
        /// <returns>device list</returns>
        public string[] GetDeviceList() 
        {
            return doc.GetDeviceList();
        }

        /// <summary>
        /// Gets the socked chip description (only for MiniProg3)
        /// </summary>
        /// <returns>
        /// 0  = empty voltage range or invalid value or XRES malfunction or other damage
        /// 1  = below voltage (valid only for 8901/02)
        /// 2  = above voltage (valid only for 8901/02)
        /// 3  = short detected
        /// ff = DUT Error
        /// </returns>
        public int GetSocketChip(out string familyName, out string deviceName, out int flashSize)
        {
            return doc.GetSocketChip(out familyName, out deviceName, out flashSize);
        }

        /// <summary>
        /// Gets the Silicon ID of the chip
        /// </summary>
        /// <returns>ErrorCode</returns>
        public int GetSiliconId(out byte[] siliconID, out int RevisionID)
        {
            return doc.GetSiliconId(out siliconID, out RevisionID);
        }

        /// <summary>
        /// Clear the Gridlog
        /// </summary>
        public void GridLogClear()
        {
            doc.actLogGridClear();
        }

        public string GridLogCopyAll()
        {
            // The copy step must run first so that GetGridLogData returns the current grid
            // contents.
            doc.actLogGridCopyAll();
            return doc.GetGridLogData();
        }

        //Delegates

        private delegate int DelegateOneIntParam(int value);

        private delegate int DelegateOneStringParam(String str);

        private delegate int DelegateNoParam();

        private delegate int DelegateOneProtocolParam(enumInterfaces protocol);

        private delegate int DelegateOneFrequencyParam(enumFrequencies clock);

        private delegate int DelegateOneVoltageParam(enumVoltages source);

        /// <summary>
        /// Because of this out parameter, the delegate has to go through Invoke's object array. See
        /// JtagEnumerate.
        /// </summary>
        private delegate int DelegateOutStrArr(out String[] data);

        private delegate int DelegateOneViewParam(enumViews view);

        private delegate int DelegateOneBoolParam(bool state);

        private delegate int DelegateSetMemList(List<ProgrammerLibrary.MemDescriptors.CyMemBase> memTypesList, bool isScannedFromHex);

        private delegate int DelegatJtagConfig(int activeDevice, UInt16[] Ir, UInt16[] Dr);

    }
}
