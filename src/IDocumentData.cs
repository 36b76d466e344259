using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ProgrammerLibrary;
using ProgrammerLibrary.MemDescriptors;
using JTAG_BUS_CONTROL;

namespace PSoC_Programmer
{
    [ComVisible(false)]
    public interface IDocumentData
    {
        string GetAcquireMode();
        void CacheAcquireMode(string mode);

        bool GetVerificationOption();
        void CacheVerificationOption(bool state);

        bool GetAutoChipDetectionOption();
        void CacheAutoChipDetectionOption(bool state);

        PP_COM_Wrapper.enumVoltages GetPowerVoltage();
        void CachePowerVoltage(PP_COM_Wrapper.enumVoltages source);

        PP_COM_Wrapper.enumInterfaces GetProtocol();
        void CacheProtocol(PP_COM_Wrapper.enumInterfaces protocol);

        PP_COM_Wrapper.enumFrequencies GetProtocolClock();
        void CacheProtocolClock(PP_COM_Wrapper.enumFrequencies clock);

        bool GetAutoReset();
        void CacheAutoReset(bool state);

        bool GetPartialProgram();
        void CachePartialProgram(bool state);

        bool GetClearEEPROM();
        void CacheClearEEPROM(bool state);

        bool GetFwAutoUpdate();
        void CacheFwAutoUpdate(bool state);

        bool GetCustomChecksumIsIncludeRanges();
        void CacheCustomChecksumIsIncludeRanges(bool isIncludeRanges);

        UInt32 GetCustomChecksumMask();
        
        /// <summary>
        /// Reads back the checksum results after a call to  PSoC_GetCustomChecksum.
        /// checksumRanges contains the resultant checksum for each address range specified.
        /// checksumTotal is the cummulative total across all addresses ranges.
        /// Both calls are parallel to each other, which is to say that each element in checksumRanges contains the same
        /// start and end address range that the corresponding element in checksumTotal.  If IsIncludeRanges is set, then
        /// this is the same as the array returned by the most recent call to CacheCustomChecksumAddressRanges().  If
        /// IsExcllude is set, then the address ranges will be inverted from the last call to CacheCustomChecksumAddressRanges().
        /// 
        /// It should be mentioned that the next call to PSoC_GetCustomChecksum overwrites these results.
        /// </summary>
        /// <param name="checksumRanges">The results for each address range.</param>
        /// <param name="checksumTotal">The results for the total across all address ranges.</param>
        /// <returns>RESULT_OK if successful, otherwise an PP_COM_Wrapper error code is returned.</returns>
        Int32 GetCustomChecksumResults(out List<UInt32[]> checksumRanges, out UInt32[] checksumTotal);
        /// <summary>
        /// Only the mask bits take part in the custom checksum.
        /// </summary>
        void CacheCustomChecksumMask(UInt32 mask);
        List<UInt32[]> GetCustomChecksumAddressRanges();
        /// <summary>
        /// These ranges are inverted when IsIncludeRanges is false, which also shapes
        /// GetCustomChecksumResults.
        /// </summary>
        void CacheCustomChecksumAddressRanges(List<UInt32[]> addressRanges);
        
        /// <summary>
        /// Returns a status code, and ports is valid only on success.
        /// </summary>
        Int32 GetPortList(out string[] ports);
        string GetPortName();
        bool IsPortOpened();

        void CachePortName(string name);

        string[] GetFamilyList();
        string[] GetDeviceList();

        // get selected chip on open port
        Int32 GetSocketChip(out string familyName, out string deviceName, out Int32 flashSize);

        // get the programmer silicon id and revision -- usually revision is 0
        Int32 GetSiliconId(out byte[] siliconId, out Int32 revisionId);

        string GetFamilyName();
        void CacheFamilyName(string name);
        string GetDeviceName();
        void CacheDeviceName(string name);

        string GetFamilyISSP();
        void CacheFamilyISSP(string name);
        string GetDeviceISSP();
        void CacheDeviceISSP(string name);

        string GetFamilyJTAG();
        void CacheFamilyJTAG(string name);
        string GetDeviceJTAG();
        void CacheDeviceJTAG(string name);

        string GetFamilySWD();
        void CacheFamilySWD(string name);
        string GetDeviceSWD();
        void CacheDeviceSWD(string name);

        string GetFamilyI2C();
        void CacheFamilyI2C(string name);
        string GetDeviceI2C();
        void CacheDeviceI2C(string name);

        string GetHexFile();
        void CacheHexFile(string hexFile);

        List<string> GetHexFileList();
        void CacheHexFileList(List<string> hexFileList);

        string GetReadToHexFile();
        void CacheReadToHexFile(string hexFile);

        HexReadType GetReadToHexFileType();
        void CacheReadToHexFileType(HexReadType hexFile);

        /// <summary>
        /// this function indicates what memory type was last operation on.
        /// true - if last open was read;
        /// false - otherwise.
        /// It is needed to figure out what memory type to use in case if memory type has not been set and need to be default one.
        /// </summary>
        /// <returns> true if last operation on Flash (which sets to default memory).
        ///           false otherwse. </returns>
        bool GetReadLastOpType();

        void CacheReadLastOpType(bool state);

        void GetMemList(out List<CyMemBase> memTypesList, out bool isScannedFromHex);

        JTAG_BUS GetJtagBus();
        void CacheJtagBus(JTAG_BUS jtagBus);

        /// <summary>
        /// Returns a status code with the power reading in power.
        /// </summary>
        Int32 GetPower(out Int32 power);

        Int32 GetFirmwareVersion(out string version);

        string GetLastError();

        Int32 GetLastOpResult();
        Int32 GetLastOpTime();

        string GetLogFile();
        void CacheLogFile(string logFile);

        /// <summary>
        /// Holds the log grid text so it can be restored or saved.
        /// </summary>
        string GetGridLogData();
        void CacheGridLogData(string data);
        
        bool GetFwShowPopup();
        void CacheFwShowPopup(bool state);

        Int32 GetStrict();
        void CacheStrict(Int32 value);

        /// <summary>
        /// Column numbers follow the log view's column indices, with 0 for Actions and 1 for
        /// Results.
        /// </summary>
        Int32 GetColumnWidth(Int32 column);
        void CacheColumnWidth(Int32 column, Int32 width);
        
        bool GetToolBarVisibility();
        void CacheToolBarVisibility(bool state);

        bool GetStatusBarVisibility();
        void CacheStatusBarVisibility(bool state);

        enumViews GetView();
        void CacheView(enumViews view);

        Int32 GetSizeableViewWidth();
        void CacheSizeableViewWidth(Int32 width);

        Int32 GetSizeableViewHeight();
        void CacheSizeableViewHeight(Int32 height);

        bool GetStatus(enumStatusBar whatStatus);
    }
}
