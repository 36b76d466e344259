/*
 * Declares the COM contract: an event sink with OnStatusUpdate, a delegate with the same
 * signature, and the IGenProg dispatch interface. IGenProg's members fall into DispId ranges: 1 to
 * 15 for basic automation, from 256 for advanced settings, and from 512 for the port interface.
 */
using System;
using System.Runtime.InteropServices;


namespace PSoC_Programmer
{
    /// <summary>
    /// The dual interface lets clients call OnStatusUpdate through either the vtable or IDispatch.
    /// COM clients bind to the fixed Guid, so changing it breaks registered callers.
    /// </summary>
    [Guid("8D364FDE-EC82-4fed-9D0E-609B40C8D704"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IProgrammerEvents
    {
        void OnStatusUpdate(int code, string param);
    }

    /// <summary>
    /// Takes the same (int, string) pair as OnStatusUpdate, so one handler method can serve both.
    /// </summary>
    public delegate void SetCyDesignerDownloadStatus(int code, string parameters);

    /// <summary>
    /// An IDispatch-only interface reaches members solely by DispId. Renumbering a DispId silently
    /// breaks late-bound callers even when the name stays.
    /// </summary>
    [Guid("DE8AAC67-C243-4E20-8432-FDC539F359C1"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IGenProg
	{
        /// <summary>
        /// UnmanagedType.Error marshals the int as an HRESULT-style SCODE. COM callers therefore
        /// see it as the call's status, not as an ordinary return value.
        /// </summary>
        [DispId(1)][return: MarshalAs(UnmanagedType.Error)]
		int AutoSetPortName(string portName);

        [DispId(2)][return: MarshalAs(UnmanagedType.Error)]
		int AutoSetDeviceFamily(string familyName);

        [DispId(3)][return: MarshalAs(UnmanagedType.Error)]
		int AutoShowGUI();

        [DispId(4)][return: MarshalAs(UnmanagedType.Error)]
		int SetHexFilePath(string hexFilePath);

        [DispId(5)][return: MarshalAs(UnmanagedType.Error)]
		int AutoSetDevice(string deviceName);

        [DispId(6)][return: MarshalAs(UnmanagedType.Error)]
		int AutoAcquire(short mode);

        [DispId(7)][return: MarshalAs(UnmanagedType.Error)]
		int GetLastError(out string strError);

        [DispId(8)][return: MarshalAs(UnmanagedType.Error)]
		int AutoSetVoltage(short nVoltage);

        [DispId(9)][return: MarshalAs(UnmanagedType.Error)]
		int AutoProgram();

        [DispId(10)][return: MarshalAs(UnmanagedType.Error)]
		int IsBusy();

        [DispId(11)][return: MarshalAs(UnmanagedType.Error)]
		int AutoVerify();

        /// <summary>
        /// Unlike its neighbours, this method has no Error marshalling, so COM callers receive the
        /// checksum as a plain short.
        /// </summary>
        [DispId(12)]
		short AutoGetCheckSum();

        [DispId(13)][return: MarshalAs(UnmanagedType.Error)]
		int AutoRead(string readFilePath);

        [DispId(14)][return: MarshalAs(UnmanagedType.Error)]
		int AutoRun();

        [DispId(15)][return: MarshalAs(UnmanagedType.Error)]
		int AutoHideGUI();	// hide the dialog

        #region Advance Section (Can be left unused if the designer decides to)...

        /// <summary>
        /// Setters and getters come in pairs from here on. Each getter hands its value back through
        /// an out parameter, leaving the int return free for a status code.
        /// </summary>
        [DispId(256)]
		int SetProtocol(CyTransferMode protocol);

        [DispId(257)]
		int GetProtocol(out CyTransferMode protocol);

        [DispId(258)]
        int SetProgramMode(enumProgramMode mode);

        [DispId(259)]
        int GetProgramMode(out enumProgramMode mode);

        [DispId(260)]
        int SetPower(enumVccSource mode, CyVTargVoltage voltage);

        [DispId(261)]
        int GetPower(out enumVccSource mode, out CyVTargVoltage voltage);

        [DispId(262)]
        int SetClockSpeed(CyJtagClock speed);

        [DispId(263)]
        int GetClockSpeed(out CyJtagClock speed);

        [DispId(264)]
        int SetVerification(enumSwitch mode);

        [DispId(265)]
        int GetVerification(out enumSwitch mode);

        [DispId(266)]
        int SetOverride(enumSwitch mode);

        [DispId(267)]
        int GetOverride(out enumSwitch mode);

        [DispId(268)]
        int SetAutoDetection(enumSwitch mode);

        [DispId(269)]
        int GetAutoDetection(out enumSwitch mode);

        /// <summary>
        /// A C# long is always 64 bits, so the handle is marshalled as a 64-bit integer.
        /// </summary>
        [DispId(270)]
        int SetMp3Handle(long mp3Handle);
        [DispId(271)]
        int SetProcessID(int processID);
        [DispId(272)]
        int SetHexFile(string hexFile);

        [DispId(273)]
        int ClosePort();

        [DispId(274)]
        int SetJtagChainConfig(int selectedDevice, UInt16[] Ir, UInt16[] Dr);

        #endregion

        #region SetCyDesigner port interface
        /// <summary>
        /// These members use DispIds from 512, kept apart from the basic and advanced ranges.
        /// </summary>
        [DispId(512)]
        int StartProgram(string portName);

        [DispId(513)]
        int Abort();

        [DispId(514)]
		int StopPP();

        /// <summary>
        /// The events argument is marshalled as a COM interface pointer, not a VARIANT.
        /// </summary>
        [DispId(515)]
        void Advise
        (
            [MarshalAs(UnmanagedType.Interface)] object events
        );

        [DispId(516)]
        void UnAdvise();

        [DispId(517)]
        int _StartSelfTerminator(int clientProcessID);
        #endregion
    }
}
