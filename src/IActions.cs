/*
 * Declares the commands a document carries out for the GUI and the programmer, every one prefixed
 * act, and IDocument inherits it alongside IDocumentData and ICyDesignerIntegration, so one object
 * answers commands, holds cached settings and serves designer integration. The groups cover device
 * operations (program, verify, read, erase, checksum, patch, firmware upgrade), setting choices
 * (protocol, clock, connector, acquire mode, voltage, checksum options), filling views (ports,
 * families, devices, hex files, memory list, progress), log grid updates, JTAG bus setup and a
 * long run of bool switches that enable or disable controls. It is hidden from COM.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ProgrammerLibrary;
using ProgrammerLibrary.MemDescriptors;

namespace PSoC_Programmer
{
    [ComVisible(false)]
    public interface IActions
    {
        #region toolbar actions/menus
        void actAbort();
        void actProgram();
        void actVerify();
        void actRead();
        /// <summary>
        /// Takes the target file and HexReadType directly, while actReadToHexDialog takes nothing;
        /// IDocumentData keeps a cached read-to-hex file and type of the same two kinds.
        /// </summary>
        void actReadToHex(string fileName, HexReadType type);

        // dialog actions
        void actReadToHexDialog();
        void actEraseAll();
        void actChecksum();
        void actPatch();
        void actEraseBlock(Int32 blockId, Int32 bankId);
        void actCustomChecksum();

        void actUpgradeFirmware();

        /// <summary>
        /// Protocol, clock and voltage commands take the PP_COM_Wrapper enums, not this program's
        /// CyTransferMode, CyJtagClock or CyVTargVoltage, which are separate types with their own
        /// integer codes.
        /// </summary>
        void actSetProtocolOnly(PP_COM_Wrapper.enumInterfaces protocol);
        void actSetProtocol(PP_COM_Wrapper.enumInterfaces protocol);
        void actSetClockSpeed(PP_COM_Wrapper.enumFrequencies clock);
        void actSetProtocolConnector(int connector);

        /// <summary>
        /// Each of these setters has a matching Cache and Get pair in IDocumentData with the same
        /// parameter type, such as CacheAcquireMode(string) and CacheVerificationOption(bool).
        /// </summary>
        void actSetAcquireMode(string mode);
        void actSetVerificationOption(bool state);
        void actSetAutoChipDetectionOption(bool state);

        /// <summary>
        /// These return Int32 where most other setters return void, so a caller gets a result code
        /// back for the choice.
        /// </summary>
        Int32 actSetPartialProgram(bool value);

        Int32 actSetEraseFlash(bool value);
        Int32 actSetClearEEPROM(bool value);
        Int32 actSetChipLock(bool value);

        void actSetReadToolTip(Int32 readType);

        Int32 actSetCustomChecksumIsIncludeRanges(bool isIncludeRanges);
        Int32 actSetCustomChecksumMask(UInt32 mask);
        /// <summary>
        /// Each UInt32 array in the list describes one address range;
        /// IDocumentData.GetCustomChecksumResults returns per-range results parallel to the ranges
        /// cached with CacheCustomChecksumAddressRanges.
        /// </summary>
        Int32 actSetCustomChecksumAddressRanges(List<UInt32[]> addressRanges);

        void actProgrammerOptions();
        #endregion

        #region view actions
        void actLoadPortList(string[] list);
        Int32 actSetActivePort(string port);

        void actDisconnectPort();

        // add/remove programmer name from the device list
        void actAddProgrammerToList(string progName);
        void actRemoveProgrammerFromList(string progName);

        void actLoadFamilyList(string[] list);
        void actLoadDeviceList(string[] list);

        void actSetActiveFamily(string family);
        void actSetActiveDevice(string device);

        void actFileLoad();
        void actSetHexFile(string hexFile);

        void actUpdateGUIHexFileList(List<string> hexFileList, List<string> truncatedHexFileList, List<string> modifiedTimeList); 

        Int32 actHexGetDataBlocksInRange(UInt32 startAddr, UInt32 endAddr, out Dictionary<UInt32, List<byte>> dataBlocks);

        void actSetPower(bool state);
        Int32 actTogglePower();

        /// <summary>
        /// Answers with a bool for a given source and changes nothing itself; actSetVoltageSource
        /// takes the same enum to apply one.
        /// </summary>
        bool actCanApplyVoltageSource(PP_COM_Wrapper.enumVoltages source);

        void actSetVoltageSource(PP_COM_Wrapper.enumVoltages source);

        void actShowPowerStatus(string status);
        void actShowVoltageValue(Int32 voltage, bool valid);

        void actScanMemListFromHex();
        void actScanMemListFromDevice();

        /// <summary>
        /// The isScannedFromHex flag has the same meaning as the out flag of
        /// IDocumentData.GetMemList, which reads the list back.
        /// </summary>
        void actSetMemList(List<CyMemBase> memTypesList, bool isScannedFromHex, bool selectDefaults);

        void actUpdateProgressBar(Int32 value, Int32 max);
        #endregion

        #region log messages actions

        /// <summary>
        /// In ViewLogData.CreateRowItem the LogRowType picks the row colour, for example red for
        /// ERROR and blue for LINK, with black for anything unlisted.
        /// </summary>
        void actSetLogData(string actions, string results, LogRowType rowType, bool showTime);
        void actSetLogLink(string actions, string results);

        // set log grid rows.. addition is made from the top so first row fed into this function should be last row to display...
        // the rows string array is in this format rows[x][0] = Actions colmn text and rows[x][1] = results column text
        void actSetLogRange(string[][] rows);

        void actSetLogColumnWidth(Int32 column, Int32 width);

        /// <summary>
        /// Takes row indices of the log grid as an Int32 array.
        /// </summary>
        void actLogGridSetSelection(Int32[] rows);
        void actLogGridClear();
        void actLogGridCopy(string str);
        void actLogGridCopyAll();
        void actLogGridSave(string str);

        void actLogGridSaveAs(string str);
        #endregion

        #region JTAG actions
        void actShowExecutionTime(Int32 time);

        // JTAG load configuration file
        void actJtagLoadConfig(string filePath);

        // JTAG Save settings in file
        void actJtagSaveConfig(string filePath);

        // Enumerate JTAG device (enum) for ExEnumDevice and returns array with devices IDs
        Int32 actJtagEnumerateDevices(out string[] jtagIDs);

        // Set Bus Configuration from GUI
        Int32 actJtagSetBusConfig(Int32 activeDevice, UInt16[] ir, UInt16[] dr);
        #endregion

        #region toolbar menus
        void actHelp();
        void actAboutBox();

        #endregion

        #region toolbar actions button state change

        /// <summary>
        /// Each switch takes one bool for one control or group of controls; nothing in the
        /// interface ties one switch to another.
        /// </summary>
        void actEnableAcquireModes(bool state);
        void actEnableAcquireReset(bool state);
        void actEnableAcquireSoftReset(bool state);
        void actEnableAcquirePowerCycle(bool state);
        void actEnableAcquirePowerDetect(bool state);

        void actEnableTogglePower(bool state);

        void actEnableUpgradeFirmware(bool state);
  
        void actEnableProgram(bool state);

        void actEnableRead(bool state);

        void actEnableReadToHex(bool state);

        void actEnableChecksum(bool state);
        void actEnableVerify(bool state);

        void actEnableEraseAll(bool state);
        void actEnableEraseBlock(bool state);
        void actEnableCustomChecksum(bool state);
        void actEnablePatch(bool state);

        void actEnableVerificationOption(bool state);
        void actEnableAutoChipDetectionOption(bool state);

        void actEnableAbort(bool state);

        void actEnableFileLoad(bool state);
        void actEnableRecentFileList(bool state);

        void actEnableConnect(bool state);
        void actEnablePortList(bool state);

        void actEnableFamilyList(bool state);
        void actEnableDeviceList(bool state);

        void actEnableProtocol(bool state);
        void actEnableVoltage(bool state);
        void actEnableSWD(bool state);
        void actEnableJTAG(bool state);
        void actEnableISSP(bool state);
        void actEnableI2C(bool state);
        void actEnable50V(bool state);
        void actEnable33V(bool state);
        void actEnable25V(bool state);
        void actEnable18V(bool state);
        void actEnableJtagTab(bool state);
        void actEnableClock(bool state);
        void actEnableConnector(bool state);

        void actEnableMemoryTree(bool state);
        void actEnableMemoryLoadFromHex(bool state);
        void actEnableMemoryScanDevice(bool state);

        void actEnableProgrammerOptions(bool state);

        void actSetSoftResetEnabled(bool state);

        void actEventConnectionStatus(Int32 status);
        void actEventHexFilePresence(bool status);
        #endregion

        void actDocumentsLoad();

        void actExit();

        void actToolBarShow(bool state);
        void actStatusBarShow(bool state);

        /// <summary>
        /// Takes the same enumViews value as IDocument.SetActiveView and IDocumentData.CacheView.
        /// </summary>
        void actSetView(enumViews view);
    }
}
