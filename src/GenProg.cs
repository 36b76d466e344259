/*
 * Lets a COM client drive the programmer: creating the object starts the main form on a background
 * STA thread and blocks until the form has loaded or its message loop has ended. Most members then
 * run their work on that form's thread through Call, which uses Invoke and returns the result as
 * an HRESULT-style int. Long operations go through Wait, which starts the action, waits on the
 * document until it is no longer busy, and returns its last result. COM enums are converted to the
 * programmer's enums through matching member names or fixed tables. The supply mode is kept in a
 * field of this object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using PP_COM_Wrapper;
using ProgrammerLibrary;

namespace PSoC_Programmer
{
    /// <summary>
    /// The COM automation object. Created, it starts the program hidden on an STA thread of its
    /// own; every member then runs on the form's thread and maps to the document. The COM enums
    /// map to the programmer's by member.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid("6F0C2B1E-3D5A-4E8B-9C47-2A1D8E5F7B36"), ProgId("PSoC_Programmer.GenProg")]
    public class GenProg : IGenProg
    {
        /// <summary>
        /// Negative values are failures; the callers test hr &lt; 0 to stop before running the next
        /// step.
        /// </summary>
        const int S_OK = 0;
        const int S_FALSE = 1;
        const int E_FAIL = unchecked((int)0x80004005);
        const int E_INVALIDARG = unchecked((int)0x80070057);

        /// <summary>
        /// VTARG_OFF has no entry and is handled apart. The table is also read backwards, from
        /// value to key, when reporting the voltage.
        /// </summary>
        private static readonly Dictionary<CyVTargVoltage, enumVoltages> Voltages = new Dictionary<CyVTargVoltage, enumVoltages>
        {
            { CyVTargVoltage.VTARG_5_0, enumVoltages.VOLT_50V },
            { CyVTargVoltage.VTARG_3_3, enumVoltages.VOLT_33V },
            { CyVTargVoltage.VTARG_2_5, enumVoltages.VOLT_25V },
            { CyVTargVoltage.VTARG_1_8, enumVoltages.VOLT_18V },
        };

        /// <summary>
        /// These strings are what doc.actSetAcquireMode receives, the same call the view's acquire
        /// radio buttons make with their string Tags.
        /// </summary>
        private static readonly Dictionary<enumProgramMode, string> AcquireModes = new Dictionary<enumProgramMode, string>
        {
            { enumProgramMode.PowerCycle, "Power" },
            { enumProgramMode.XRES, "Reset" },
            { enumProgramMode.PowerDetect, "PowerDetect" },
        };

        private FormMain frmMain;
        private Document doc;
        /// <summary>
        /// Held only here; the document is never asked for it. It starts as INT and changes only in
        /// SetPower.
        /// </summary>
        private enumVccSource vccSource = enumVccSource.INT;

        public GenProg()
        {
            // The event is set either on Event_FormLoaded or after Application.Run returns, so the
            // wait below ends even if the form closes before it loads; fLoaded tells the two
            // apart.
            ManualResetEvent loaded = new ManualResetEvent(false);
            bool fLoaded = false;
            Thread thread = new Thread(delegate ()
            {
                frmMain = new FormMain();
                frmMain.SetStartedAsCOM(true);
                frmMain.ShowInTaskbar = false;
                frmMain.Event_FormLoaded += delegate { fLoaded = true; loaded.Set(); };
                Application.Run(frmMain);
                loaded.Set();
            });
            // A background thread does not keep the process alive once other threads have ended.
            thread.IsBackground = true;
            // Windows Forms and its COM-based dialogs need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            loaded.WaitOne();
            if (!fLoaded)
                throw new InvalidOperationException("The program failed to start");
            // frmMain is assigned on the other thread before the event is set, so after the wait
            // it can be read here.
            doc = (Document)frmMain.GetDocument();
        }

        private T Call<T>(Func<T> function)
        {
            // Invoke blocks the calling thread until the delegate has run on the form's thread,
            // and returns its result as an object.
            return (T)frmMain.Invoke(function);
        }

        /// <summary>
        /// Starts an operation and waits for its end, keeping the form's messages flowing.
        /// </summary>
        private int Wait(Action operation)
        {
            // The operation and the busy wait both run inside one Invoke, so the COM caller blocks
            // until the document reports the operation finished.
            return Call(delegate
            {
                operation();
                doc.WaitWhileBusy();
                return doc.GetLastOpResult();
            });
        }

        /// <summary>
        /// The member of TTo with the name of value's member.
        /// </summary>
        private static bool Map<TTo>(object value, out TTo mapped) where TTo : struct
        {
            mapped = default(TTo);
            // IsDefined is checked first because Enum.TryParse also accepts digits: a cast value
            // such as 99 would format as "99" and parse into TTo. The value must be a non-null
            // boxed enum.
            return Enum.IsDefined(value.GetType(), value) && Enum.TryParse(value.ToString(), out mapped);
        }

        private static enumSwitch Switch(bool state)
        {
            return state ? enumSwitch.ON : enumSwitch.OFF;
        }

        /// <summary>
        /// Returns the document's own result for opening the port.
        /// </summary>
        public int AutoSetPortName(string portName) { return Call(() => doc.actSetActivePort(portName)); }
        public int ClosePort() { return Call(() => { doc.actDisconnectPort(); return S_OK; }); }

        public int AutoSetDeviceFamily(string familyName)
        {
            // Success is judged by reading the name back, so a name must match exactly, including
            // case, or the call returns E_INVALIDARG.
            return Call(() => { doc.actSetActiveFamily(familyName); return doc.GetFamilyName() == familyName ? S_OK : E_INVALIDARG; });
        }

        public int AutoSetDevice(string deviceName)
        {
            return Call(() => { doc.actSetActiveDevice(deviceName); return doc.GetDeviceName() == deviceName ? S_OK : E_INVALIDARG; });
        }

        public int AutoShowGUI() { return Call(() => { doc.ShowGUI(true); return S_OK; }); }
        public int AutoHideGUI() { return Call(() => { doc.ShowGUI(false); return S_OK; }); }

        public int SetHexFilePath(string hexFilePath) { return Call(() => { doc.actSetHexFile(hexFilePath); return doc.GetLastOpResult(); }); }
        public int SetHexFile(string hexFile) { return SetHexFilePath(hexFile); }

        public int GetLastError(out string strError)
        {
            // Always S_OK; the text comes from the document.
            strError = Call(() => doc.GetLastError());
            return S_OK;
        }

        public int AutoProgram() { return Wait(doc.actProgram); }
        public int AutoVerify() { return Wait(doc.actVerify); }
        /// <summary>
        /// Reads the full device contents into the given file.
        /// </summary>
        public int AutoRead(string readFilePath) { return Wait(() => doc.actReadToHex(readFilePath, HexReadType.FULL)); }

        /// <summary>
        /// The checksum of the flash, or 0 when it cannot be read.
        /// </summary>
        public short AutoGetCheckSum()
        {
            // A negative result from the checksum operation yields 0; otherwise the document's
            // checksum is narrowed to a short.
            return Wait(doc.actChecksum) < 0 ? (short)0 : (short)doc.GetChecksum();
        }

        /// <summary>
        /// Resets the target, so that it runs.
        /// </summary>
        public int AutoRun() { return Wait(doc.actRun); }

        /// <summary>
        /// S_OK while an operation runs, else S_FALSE.
        /// </summary>
        public int IsBusy() { return doc.IsBusy() ? S_OK : S_FALSE; }

        /// <summary>
        /// Acquires the target in this mode.
        /// </summary>
        public int AutoAcquire(short mode)
        {
            // The short is cast to enumProgramMode, so a value with no AcquireModes entry returns
            // E_INVALIDARG and no acquire is started.
            int hr = SetProgramMode((enumProgramMode)mode);
            return hr < 0 ? hr : Wait(doc.actAcquire);
        }

        public int SetProgramMode(enumProgramMode mode)
        {
            // Checked before switching threads, so an invalid mode never reaches the form.
            if (!AcquireModes.ContainsKey(mode))
                return E_INVALIDARG;
            return Call(() => { doc.actSetAcquireMode(AcquireModes[mode]); return S_OK; });
        }

        public int GetProgramMode(out enumProgramMode mode)
        {
            string acquireMode = Call(() => doc.GetAcquireMode());
            // With no match, FirstOrDefault yields a default pair, so mode is
            // default(enumProgramMode) and the call returns E_FAIL.
            mode = AcquireModes.FirstOrDefault(m => m.Value == acquireMode).Key;
            return AcquireModes.ContainsValue(acquireMode) ? S_OK : E_FAIL;
        }

        /// <summary>
        /// Keeps the last supply mode and changes only the voltage.
        /// </summary>
        public int AutoSetVoltage(short nVoltage) { return SetPower(vccSource, (CyVTargVoltage)nVoltage); }

        /// <summary>
        /// INT: the programmer supplies the voltage, or no power with VTARG_OFF. EXT: the target
        /// has its own supply, so the programmer's stays off.
        /// </summary>
        public int SetPower(enumVccSource mode, CyVTargVoltage voltage)
        {
            if (voltage != CyVTargVoltage.VTARG_OFF && !Voltages.ContainsKey(voltage))
                return E_INVALIDARG;
            return Call(delegate
            {
                // The mode is stored before the checks below, so it is kept even when the call
                // then returns E_FAIL.
                vccSource = mode;
                if (voltage != CyVTargVoltage.VTARG_OFF)
                {
                    // A voltage the document refuses returns E_FAIL before the power state is
                    // touched.
                    if (!doc.actCanApplyVoltageSource(Voltages[voltage]))
                        return E_FAIL;
                    doc.actSetVoltageSource(Voltages[voltage]);
                }
                // INT with VTARG_3_3 gives true. INT with VTARG_OFF, or EXT with any voltage,
                // gives false.
                bool fPower = mode == enumVccSource.INT && voltage != CyVTargVoltage.VTARG_OFF;
                // Power is switched only on an open port and only when it differs from the wanted
                // state.
                if (doc.IsPortOpened() && doc.GetStatus(enumStatusBar.POWERED) != fPower)
                    doc.actSetPower(fPower);
                // With the port closed the expected state is unpowered. For example, INT with 3.3
                // V on a closed port returns S_OK as long as no power is reported.
                return doc.GetStatus(enumStatusBar.POWERED) == (fPower && doc.IsPortOpened()) ? S_OK : E_FAIL;
            });
        }

        public int GetPower(out enumVccSource mode, out CyVTargVoltage voltage)
        {
            mode = vccSource;
            // Only INT reports OFF, and only when unpowered; EXT always reports the chosen
            // voltage.
            bool fOff = mode == enumVccSource.INT && !Call(() => doc.GetStatus(enumStatusBar.POWERED));
            enumVoltages source = Call(() => doc.GetPowerVoltage());
            // First throws InvalidOperationException if the document's voltage has no entry in
            // Voltages.
            voltage = fOff ? CyVTargVoltage.VTARG_OFF : Voltages.First(v => v.Value == source).Key;
            return S_OK;
        }

        public int SetProtocol(CyTransferMode protocol)
        {
            enumInterfaces mapped;
            if (!Map(protocol, out mapped))
                return E_INVALIDARG;
            return Call(() => { doc.actSetProtocol(mapped); return S_OK; });
        }

        public int GetProtocol(out CyTransferMode protocol)
        {
            // Returns E_FAIL when the document's protocol has no CyTransferMode member of the same
            // name.
            return Map(Call(() => doc.GetProtocol()), out protocol) ? S_OK : E_FAIL;
        }

        public int SetClockSpeed(CyJtagClock speed)
        {
            enumFrequencies mapped;
            if (!Map(speed, out mapped))
                return E_INVALIDARG;
            return Call(() => { doc.actSetClockSpeed(mapped); return S_OK; });
        }

        public int GetClockSpeed(out CyJtagClock speed)
        {
            return Map(Call(() => doc.GetProtocolClock()), out speed) ? S_OK : E_FAIL;
        }

        public int SetVerification(enumSwitch mode) { return Call(() => { doc.actSetVerificationOption(mode == enumSwitch.ON); return S_OK; }); }
        public int GetVerification(out enumSwitch mode) { mode = Switch(Call(() => doc.GetVerificationOption())); return S_OK; }

        /// <summary>
        /// Override ON lets a target whose silicon ID is not the chosen device's be programmed.
        /// </summary>
        public int SetOverride(enumSwitch mode) { return Call(() => { doc.CacheStrict(mode == enumSwitch.ON ? 0 : 1); return S_OK; }); }
        /// <summary>
        /// A strict value of 0 is read as override ON, the reverse of SetOverride.
        /// </summary>
        public int GetOverride(out enumSwitch mode) { mode = Switch(Call(() => doc.GetStrict()) == 0); return S_OK; }

        public int SetAutoDetection(enumSwitch mode) { return Call(() => { doc.actSetAutoChipDetectionOption(mode == enumSwitch.ON); return S_OK; }); }
        public int GetAutoDetection(out enumSwitch mode) { mode = Switch(Call(() => doc.GetAutoChipDetectionOption())); return S_OK; }

        public int SetMp3Handle(long mp3Handle) { return Call(() => { doc.Cy_SetMp3Handle(mp3Handle); return S_OK; }); }

        public int SetJtagChainConfig(int selectedDevice, UInt16[] Ir, UInt16[] Dr)
        {
            return Call(() => { doc.Cy_SetJtagChainConfig(selectedDevice, Ir, Dr); return doc.GetLastOpResult(); });
        }

        /// <summary>
        /// The IDE's download: open the port, then program, with status to the advised sink.
        /// </summary>
        public int StartProgram(string portName)
        {
            // The port name is cached before initialisation; a negative result stops here, and
            // programming is not started.
            int hr = Call(() => { doc.CachePortName(portName); return doc.Cy_InitPSoC3(); });
            return hr < 0 ? hr : Wait(doc.Cy_PSoC3_Program);
        }

        public int Abort() { return Call(() => { doc.actAbort(); return S_OK; }); }

        /// <summary>
        /// Closes the program; settings are saved as on a close by the user.
        /// </summary>
        public int StopPP()
        {
            // The check skips the Invoke once the form has been disposed, for instance when StopPP
            // is called a second time.
            if (!frmMain.IsDisposed)
                Call(() => { frmMain.Close(); return S_OK; });
            return S_OK;
        }

        public void Advise([MarshalAs(UnmanagedType.Interface)] object events)
        {
            // An object that is not an IProgrammerEvents becomes null through the as cast, which
            // has the same effect as UnAdvise.
            Call(() => { doc.Cy_SetEventHandler(events as IProgrammerEvents); return S_OK; });
        }

        public void UnAdvise()
        {
            Call(() => { doc.Cy_SetEventHandler(null); return S_OK; });
        }

        public int SetProcessID(int processID) { return _StartSelfTerminator(processID); }

        /// <summary>
        /// The program closes itself when the client process ends.
        /// </summary>
        public int _StartSelfTerminator(int clientProcessID)
        {
            Process client;
            try
            {
                // GetProcessById throws ArgumentException when no process has that ID, which is
                // reported as E_INVALIDARG.
                client = Process.GetProcessById(clientProcessID);
            }
            catch (ArgumentException)
            {
                return E_INVALIDARG;
            }
            // The watcher blocks until the client exits and then closes the form through StopPP.
            // As a background thread, it does not keep the process alive.
            Thread watcher = new Thread(delegate () { client.WaitForExit(); StopPP(); });
            watcher.IsBackground = true;
            watcher.Start();
            return S_OK;
        }
    }
}
