/*
 * Loads and writes Intel HEX files and runs the target operations: program, verify, patch, read,
 * erase and checksums. Each operation started through RunOperation runs on a background thread. It
 * sets fBusy first, and EndOperation, posted back to the main form's thread, logs the result and
 * clears fBusy. The operations share hexRows, taken from the loaded file, and readRows, taken from
 * the last read. Most of them begin with Acquire, which needs an open programmer. Custom checksum
 * settings live in cached fields that CustomChecksum reads, and the JTAG chain is kept in jtagBus
 * and pushed to the programmer when a port is open.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using PP_COM_Wrapper;
using ProgrammerLibrary;
using ProgrammerLibrary.MemDescriptors;

namespace PSoC_Programmer
{
    public partial class Document
    {
        /// <summary>
        /// The loaded HEX file: one entry per data record, its address and its bytes.
        /// </summary>
        private List<KeyValuePair<uint, byte[]>> hexRows;
        /// <summary>
        /// What the last Read took from the target, in rows of Programmer.BlockSize.
        /// </summary>
        private List<KeyValuePair<uint, byte[]>> readRows;
        /// <summary>
        /// Set by RunOperation before its worker starts and cleared by EndOperation on the main
        /// form's thread; volatile so each read sees the latest write made on another thread.
        /// </summary>
        private volatile bool fBusy;
        /// <summary>
        /// Raised by actAbort and polled before each row or block by the write, verify and read
        /// loops, which then fail with "Aborted"; RunOperation lowers it at each start.
        /// </summary>
        private volatile bool fAbort;
        /// <summary>
        /// Kept from the last successful Checksum operation for GetChecksum; zero until one has
        /// run.
        /// </summary>
        private ushort lastChecksum;

        /// <summary>
        /// True sums the ranges themselves, false the gaps between them. The mask is ANDed with
        /// each sum and with the total, so the default keeps the low 16 bits.
        /// </summary>
        private bool fCustomIncludeRanges = true;
        private uint customMask = 0x0000FFFF;
        /// <summary>
        /// Pairs of inclusive start and end addresses.
        /// </summary>
        private List<uint[]> customRanges = new List<uint[]>();
        /// <summary>
        /// Per range {start, end, masked sum}, and for the total {lowest start, highest end, masked
        /// total}; both are nulled at each run's start.
        /// </summary>
        private List<uint[]> customResults;
        private uint[] customTotal;

        /// <summary>
        /// Built by Cy_SetEventHandler from the sink's OnStatusUpdate; null when no sink is set.
        /// </summary>
        private SetCyDesignerDownloadStatus statusHandler;
        /// <summary>
        /// Only logged, by Cy_InitPSoC3, when non-zero.
        /// </summary>
        private long mp3Handle;

        #region HEX file

        public void actFileLoad()
        {
            // Cancelling the dialog leaves the loaded HEX file as it is.
            if (frmMain.openFileDialog.ShowDialog(frmMain) == DialogResult.OK)
                actSetHexFile(frmMain.openFileDialog.FileName);
        }

        public void actSetHexFile(string hexFile)
        {
            // The file is parsed into a local list first, so a file that fails to parse leaves the
            // previous hexRows, cache and views untouched.
            List<KeyValuePair<uint, byte[]>> rows;
            try
            {
                rows = ReadHexFile(hexFile);
            }
            catch (Exception ex)
            {
                Error("HEX file " + hexFile, ex.Message);
                return;
            }

            // Only after a full parse are the rows taken, the path cached and added to the recent
            // list, and the views and HEX list told.
            hexRows = rows;
            CacheHexFile(hexFile);
            recentFiles.SetFile(hexFile);
            ToViews(v => v.actSetHexFile(hexFile));
            UpdateHexFileList();
            // Logs the data byte total and the record count, e.g. records of 16 and 8 bytes log
            // "24 bytes in 2 records".
            Log("HEX file " + hexFile, string.Format("{0} bytes in {1} records", rows.Sum(r => r.Value.Length), rows.Count), LogRowType.INFORMATION);
            Succeeded();
            actEventHexFilePresence(true);
        }

        /// <summary>
        /// Reads an Intel HEX file: data (00), end of file (01), extended segment (02) and
        /// extended linear (04) address records; start address records (03, 05) are skipped.
        /// </summary>
        private static List<KeyValuePair<uint, byte[]>> ReadHexFile(string path)
        {
            List<KeyValuePair<uint, byte[]>> rows = new List<KeyValuePair<uint, byte[]>>();
            uint upper = 0;
            string[] lines = File.ReadAllLines(path);
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n].Trim();
                // Blank lines are skipped, but error messages count them, since n indexes the raw
                // lines.
                if (line.Length == 0)
                    continue;
                // A record is a colon and then pairs of hex digits, so its length is odd. 11
                // characters is the least: 1 + 2 × 5 for count, two address bytes, type and
                // checksum.
                if (line[0] != ':' || line.Length < 11 || line.Length % 2 == 0)
                    throw new FormatException("Line " + (n + 1) + " is not a HEX record");
                // Bytes after the colon: count, address high, address low, type, data, checksum. A
                // non-hex digit makes Convert.ToByte throw FormatException.
                byte[] record = new byte[line.Length / 2];
                for (int i = 0; i < record.Length; i++)
                    record[i] = Convert.ToByte(line.Substring(1 + 2 * i, 2), 16);
                // The count plus the five fixed bytes must equal the parsed length, e.g. count
                // 0x10 needs 21 bytes, which is 43 characters.
                if (record[0] + 5 != record.Length)
                    throw new FormatException("Line " + (n + 1) + " has a wrong length");
                // All bytes including the checksum must sum to 0 modulo 256, e.g. for
                // :0100000001FE, 01+00+00+00+01+FE = 0x100.
                if (record.Sum(b => b) % 256 != 0)
                    throw new FormatException("Line " + (n + 1) + " has a wrong checksum");

                // The data is the count bytes after the four header bytes; the checksum byte is
                // left out.
                byte[] data = record.Skip(4).Take(record[0]).ToArray();
                // Types 2 and 4 set upper for the data records after them: type 2 shifts by 4
                // (0x1000 gives 0x10000), type 4 by 16 (0x0001 gives 0x10000). Types 3 and 5 fall
                // through.
                switch (record[3])
                {
                    // Rows keep file order and may overlap or repeat addresses; nothing here
                    // merges them.
                    case 0: rows.Add(new KeyValuePair<uint, byte[]>(upper + (uint)(record[1] << 8 | record[2]), data)); break;
                    // Lines after the end-of-file record are never read.
                    case 1: return rows;
                    case 2: upper = (uint)(data[0] << 8 | data[1]) << 4; break;
                    case 4: upper = (uint)(data[0] << 8 | data[1]) << 16; break;
                }
            }
            // A file without a type 1 record is rejected, so a truncated file is not loaded.
            throw new FormatException("The end-of-file record is missing");
        }

        private static void WriteHexFile(string path, IEnumerable<KeyValuePair<uint, byte[]>> rows)
        {
            StringBuilder text = new StringBuilder();
            // uint.MaxValue never equals address >> 16, which is at most 0xFFFF, so the first
            // record is always preceded by a type 4 record.
            uint upper = uint.MaxValue;
            foreach (KeyValuePair<uint, byte[]> row in rows)
                for (int i = 0; i < row.Value.Length; i += 16)
                {
                    uint address = row.Key + (uint)i;
                    if (address >> 16 != upper)
                    {
                        upper = address >> 16;
                        AppendHexRecord(text, 0, 4, new[] { (byte)(upper >> 8), (byte)upper });
                    }
                    // The record carries only the low 16 bits of the address; the last type 4
                    // record supplies the rest.
                    AppendHexRecord(text, (ushort)address, 0, row.Value.Skip(i).Take(16).ToArray());
                }
            // The end-of-file record comes out as :00000001FF.
            AppendHexRecord(text, 0, 1, new byte[0]);
            File.WriteAllText(path, text.ToString());
        }

        private static void AppendHexRecord(StringBuilder text, ushort address, byte type, byte[] data)
        {
            byte[] record = new[] { (byte)data.Length, (byte)(address >> 8), (byte)address, type }.Concat(data).ToArray();
            // The record's hex digits without dashes, then the negated byte sum cast to byte. All
            // record bytes then sum to 0 modulo 256, as ReadHexFile checks.
            text.Append(':').Append(BitConverter.ToString(record).Replace("-", "")).AppendFormat("{0:X2}", (byte)-record.Sum(b => b)).AppendLine();
        }

        /// <summary>
        /// Collects loaded bytes in startAddr..endAddr (both inclusive) into runs of consecutive
        /// addresses, keyed by each run's first address. E.g. rows at 0x100 (4 bytes) and 0x104 (2
        /// bytes) with range 0x102..0x105 give one four-byte block at 0x102.
        /// </summary>
        public Int32 actHexGetDataBlocksInRange(UInt32 startAddr, UInt32 endAddr, out Dictionary<UInt32, List<byte>> dataBlocks)
        {
            dataBlocks = null;
            // Without a loaded file it returns E_FAIL and leaves dataBlocks null.
            if (hexRows == null)
                return E_FAIL;

            dataBlocks = new Dictionary<uint, List<byte>>();
            List<byte> block = null;
            uint blockStart = 0;
            // Sorting by address lets adjacent rows join into one block. A gap or a repeated
            // address starts a new block, and a repeated start address replaces the earlier
            // block's entry.
            foreach (KeyValuePair<uint, byte[]> row in hexRows.OrderBy(r => r.Key))
                for (int i = 0; i < row.Value.Length; i++)
                {
                    uint address = row.Key + (uint)i;
                    if (address < startAddr || address > endAddr)
                        continue;
                    if (block == null || blockStart + block.Count != address)
                        dataBlocks[blockStart = address] = block = new List<byte>();
                    block.Add(row.Value[i]);
                }
            return S_OK;
        }

        #endregion

        #region Background operations

        public bool IsBusy()
        {
            return fBusy;
        }

        /// <summary>
        /// Waits, keeping the messages flowing, until no operation runs.
        /// </summary>
        public void WaitWhileBusy()
        {
            // DoEvents keeps the UI thread pumping so the posted EndOperation can run and clear
            // fBusy; a wait on the main form's thread would otherwise never end.
            while (fBusy)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Runs an operation on a worker thread. Its end reaches the main form's thread, which
        /// sets the result, time, status and enable states.
        /// </summary>
        private void RunOperation(string name, Func<int> operation)
        {
            // An automation call can start an operation while another runs: it runs after that one.
            WaitWhileBusy();
            // Set on the calling thread before the worker exists, so a second caller's
            // WaitWhileBusy already sees it.
            fBusy = true;
            fAbort = false;
            lastError = string.Empty;
            opStatus = enumStatusBar.BUSY;
            UpdateEnables();
            RepaintStatusBar();

            // The stopwatch starts before the thread, so the time includes its start-up.
            Stopwatch watch = Stopwatch.StartNew();
            Thread thread = new Thread(delegate ()
            {
                int hr;
                try
                {
                    // An exception in the operation becomes a failure with its message as
                    // lastError, so the end is still posted.
                    hr = operation();
                }
                catch (Exception ex)
                {
                    hr = Fail(ex.Message);
                }
                try
                {
                    // EndOperation is posted to the main form's thread because it updates the
                    // views; BeginInvoke does not wait for it.
                    frmMain.BeginInvoke(new MethodInvoker(delegate { EndOperation(name, hr, (int)watch.ElapsedMilliseconds); }));
                }
                catch (InvalidOperationException)
                {
                    // The main form is gone.
                }
            });
            // A background thread does not keep the process alive after the form closes.
            thread.IsBackground = true;
            thread.Start();
        }

        private void EndOperation(string name, int hr, int time)
        {
            // hr follows the HRESULT sign rule: zero or above passes, below zero fails with
            // lastError as set by Fail. fBusy is cleared only after the log, time and progress
            // reset, so a waiting caller finds the results in place.
            lastOpResult = hr;
            lastOpTime = time;
            opStatus = hr >= 0 ? enumStatusBar.PASS : enumStatusBar.FAIL;
            if (hr >= 0)
                Log(name, "Succeeded", LogRowType.SUCCESS);
            else
                Log(name, "Failed: " + lastError, LogRowType.ERROR);
            actShowExecutionTime(time);
            actUpdateProgressBar(0, 100);
            fBusy = false;
            UpdateEnables();
            ShowPower();
        }

        /// <summary>
        /// An error inside an operation: the end of the operation logs it.
        /// </summary>
        private int Fail(string message)
        {
            // Sets lastError, which EndOperation logs, and returns E_FAIL so callers can return it
            // directly as their hr.
            lastError = message;
            return E_FAIL;
        }

        /// <summary>
        /// Hands the progress to the views in steps of a percent: each is a call on the main form's thread.
        /// </summary>
        private void Progress(int value, int max)
        {
            // Updates only at whole percents: with max 1000, max / 100 is 10, so 10, 20, … 1000
            // pass. Below 100 every step passes, which also avoids a modulo by zero. The last
            // value always passes.
            if (max < 100 || value % (max / 100) == 0 || value == max)
                actUpdateProgressBar(value, max);
        }

        public void actAbort()
        {
            // Outside an operation it does nothing, so a stale request cannot abort the next
            // operation.
            if (!fBusy)
                return;
            fAbort = true;
            Log("Abort", "Requested", LogRowType.WARNING);
        }

        /// <summary>
        /// Takes the target with the acquire mode, and checks its silicon ID against the chosen
        /// device: a mismatch fails in strict mode, else it is a warning.
        /// </summary>
        private int Acquire()
        {
            // Program, Verify, Patch, Read, the erases, both checksums and Acquire start here.
            if (programmer == null)
                return Fail("No port is open");
            // The programmer reports failure as a non-null message and success as null.
            string error = programmer.Acquire(acquireMode);
            if (error != null)
                return Fail(error);

            byte[] id = programmer.GetTargetSiliconId(), expected = Programmer.GetSiliconId(deviceName);
            // A device with no known ID (expected null) counts as a mismatch. Non-zero strict
            // fails it; otherwise it is only a warning and the acquire succeeds.
            if (expected == null || !id.SequenceEqual(expected))
            {
                string message = string.Format("Silicon ID {0} is not the one of {1}", BitConverter.ToString(id), deviceName);
                if (strict != 0)
                    return Fail(message);
                Log("Acquire", message, LogRowType.WARNING);
            }
            Log("Acquire", "Target acquired (" + acquireMode + ")", LogRowType.INFORMATION);
            return S_OK;
        }

        /// <summary>
        /// Writes the HEX rows, or with fOnlyChanged those that differ on the target. Returns how
        /// many were written.
        /// </summary>
        private int WriteRows(bool fOnlyChanged)
        {
            // Returns a non-negative count or E_FAIL through one value, so callers must test hr <
            // 0 before using it as a count.
            int written = 0;
            for (int i = 0; i < hexRows.Count; i++)
            {
                // The abort is checked before each row, so a row already started is finished
                // first.
                if (fAbort)
                    return Fail("Aborted");
                KeyValuePair<uint, byte[]> row = hexRows[i];
                // With fOnlyChanged each row is read back first. An equal row is skipped, and a
                // row that reads back null is written anyway.
                byte[] target = fOnlyChanged ? programmer.Read(row.Key, row.Value.Length) : null;
                if (target == null || !target.SequenceEqual(row.Value))
                {
                    if (!programmer.Write(row.Key, row.Value))
                        return Fail(string.Format("Cannot write at 0x{0:X8}", row.Key));
                    written++;
                }
                Progress(i + 1, hexRows.Count);
            }
            return written;
        }

        /// <summary>
        /// Compares the target with the HEX rows; fails at the first difference.
        /// </summary>
        private int VerifyRows()
        {
            for (int i = 0; i < hexRows.Count; i++)
            {
                if (fAbort)
                    return Fail("Aborted");
                KeyValuePair<uint, byte[]> row = hexRows[i];
                byte[] target = programmer.Read(row.Key, row.Value.Length);
                if (target == null)
                    return Fail(string.Format("Cannot read at 0x{0:X8}", row.Key));
                // Reports the address of the first differing byte, e.g. a row at 0x1000 with byte
                // 3 off gives 0x00001003.
                for (int j = 0; j < target.Length; j++)
                    if (target[j] != row.Value[j])
                        return Fail(string.Format("Verify mismatch at 0x{0:X8}: 0x{1:X2} read, 0x{2:X2} expected", row.Key + j, target[j], row.Value[j]));
                Progress(i + 1, hexRows.Count);
            }
            return S_OK;
        }

        private int CheckHexAndAcquire()
        {
            // The HEX check comes first, so nothing is acquired when there is nothing to write or
            // compare.
            return hexRows == null ? Fail("No HEX file is loaded") : Acquire();
        }

        public void actProgram()
        {
            RunOperation("Program", delegate
            {
                int hr = CheckHexAndAcquire();
                if (hr < 0)
                    return hr;
                // Partial programming skips the full erase even when fEraseFlash is set.
                if (!options.fPartialProgram && options.fEraseFlash)
                {
                    programmer.EraseAll();
                    Log("Program", "Flash erased", LogRowType.INFORMATION);
                }
                if (options.fClearEEPROM)
                {
                    programmer.ClearEeprom();
                    Log("Program", "EEPROM cleared", LogRowType.INFORMATION);
                }
                // hr is reused: WriteRows' count goes to the log, and the operation still returns
                // S_OK at the end.
                if ((hr = WriteRows(false)) < 0)
                    return hr;
                Log("Program", hr + " records written", LogRowType.INFORMATION);
                // A verify mismatch fails the whole Program before any lock or reset.
                if (fVerification)
                {
                    if ((hr = VerifyRows()) < 0)
                        return hr;
                    Log("Program", "Verified", LogRowType.INFORMATION);
                }
                // With fPopupChipLock the user is asked first; answering No skips only the lock,
                // and the reset still runs.
                if (options.fChipLock && (!options.fPopupChipLock || Ask("Lock the chip? It can then only be erased.")))
                {
                    programmer.Lock();
                    Log("Program", "Chip locked", LogRowType.INFORMATION);
                }
                if (options.fAutoReset)
                {
                    programmer.Reset();
                    Log("Program", "Target reset", LogRowType.INFORMATION);
                }
                return S_OK;
            });
        }

        private bool Ask(string question)
        {
            // Ask is called from the worker thread, so the box is shown through Invoke on the main
            // form's thread; Invoke blocks the worker until the user answers.
            return (bool)frmMain.Invoke(new Func<bool>(() => MessageBox.Show(frmMain, question, frmMain.Text, MessageBoxButtons.YesNo) == DialogResult.Yes));
        }

        public void actVerify()
        {
            RunOperation("Verify", delegate
            {
                int hr = CheckHexAndAcquire();
                return hr < 0 ? hr : VerifyRows();
            });
        }

        public void actPatch()
        {
            RunOperation("Patch", delegate
            {
                int hr = CheckHexAndAcquire();
                // On an acquire failure hr is returned unchanged; otherwise it becomes the count
                // of rows that differed.
                if (hr < 0 || (hr = WriteRows(true)) < 0)
                    return hr;
                Log("Patch", hr + " records differed and were written", LogRowType.INFORMATION);
                return S_OK;
            });
        }

        public void actRead()
        {
            RunOperation("Read", ReadTarget);
        }

        /// <summary>
        /// Reads every memory of the target into readRows.
        /// </summary>
        private int ReadTarget()
        {
            int hr = Acquire();
            if (hr < 0)
                return hr;
            List<KeyValuePair<uint, byte[]>> rows = new List<KeyValuePair<uint, byte[]>>();
            // Each memory is read in blocks of Programmer.BlockSize, the last one shorter, e.g.
            // 1000 bytes with block size 256 give 256, 256, 256 and 232. Progress starts over for
            // each memory.
            foreach (CyMemBase memory in programmer.GetMemories())
                for (uint offset = 0; offset < memory.Size; offset += Programmer.BlockSize)
                {
                    if (fAbort)
                        return Fail("Aborted");
                    byte[] data = programmer.Read(memory.StartAddress + offset, (int)Math.Min(Programmer.BlockSize, memory.Size - offset));
                    // A null read fails the whole read and leaves readRows as it was.
                    if (data == null)
                        return Fail(string.Format("Cannot read {0} at 0x{1:X8}: the chip is locked", memory.Name, memory.StartAddress + offset));
                    rows.Add(new KeyValuePair<uint, byte[]>(memory.StartAddress + offset, data));
                    Progress((int)(offset / Programmer.BlockSize) + 1, (int)(memory.Size / Programmer.BlockSize));
                }
            // readRows is replaced only after every memory is read.
            readRows = rows;
            CacheReadLastOpType(true);
            Log("Read", rows.Sum(r => r.Value.Length) + " bytes read", LogRowType.INFORMATION);
            return S_OK;
        }

        public void actReadToHex(string fileName, HexReadType type)
        {
            // The file name and type are cached on the calling thread before the read starts, so
            // they stay set even if the read fails.
            CacheReadToHexFile(fileName);
            CacheReadToHexFileType(type);
            actSetReadToolTip((int)type);
            RunOperation("Read to HEX", delegate
            {
                int hr = ReadTarget();
                if (hr < 0)
                    return hr;
                // With the non-FULL type, blocks whose bytes are all zero are left out;
                // WriteHexFile still writes address records wherever the upper address changes.
                WriteHexFile(fileName, type == HexReadType.FULL ? readRows : readRows.Where(r => r.Value.Any(b => b != 0)));
                Log("Read to HEX", "Written to " + fileName, LogRowType.INFORMATION);
                return S_OK;
            });
        }

        /// <summary>
        /// Asks for the file; the filter chosen is the HexReadType.
        /// </summary>
        public void actReadToHexDialog()
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Title = "Read to HEX";
                dialog.Filter = "HEX file, every byte (*.hex)|*.hex|HEX file, non-blank rows only (*.hex)|*.hex";
                // Filter indexes start at 1 and HexReadType values at 0, so the first filter is
                // value 0 and the second value 1.
                dialog.FilterIndex = (int)readToHexType + 1;
                dialog.FileName = readToHexFile;
                if (dialog.ShowDialog(frmMain) == DialogResult.OK)
                    actReadToHex(dialog.FileName, (HexReadType)(dialog.FilterIndex - 1));
            }
        }

        public void actEraseAll()
        {
            RunOperation("Erase All", delegate
            {
                int hr = Acquire();
                if (hr >= 0)
                    programmer.EraseAll();
                return hr;
            });
        }

        public void actEraseBlock(Int32 blockId, Int32 bankId)
        {
            RunOperation("Erase Block", delegate
            {
                int hr = Acquire();
                // EraseBlock takes the bank first and the block second, the reverse of this
                // method's parameters.
                if (hr >= 0 && !programmer.EraseBlock(bankId, blockId))
                    return Fail(string.Format("Block {0} of bank {1} cannot be erased", blockId, bankId));
                return hr;
            });
        }

        /// <summary>
        /// The sum of the flash bytes, 16 bits wide.
        /// </summary>
        public void actChecksum()
        {
            RunOperation("Checksum", delegate
            {
                int hr = Acquire();
                if (hr < 0)
                    return hr;
                // The first memory the programmer lists is read in one piece as the flash.
                CyMemBase flash = programmer.GetMemories()[0];
                byte[] data = programmer.Read(flash.StartAddress, (int)flash.Size);
                if (data == null)
                    return Fail("Cannot read the flash: the chip is locked");
                // The byte sum is cut to 16 bits, e.g. a sum of 0x12345 stores 0x2345.
                lastChecksum = (ushort)data.Sum(b => b);
                Log("Checksum", string.Format("0x{0:X4}", lastChecksum), LogRowType.INFORMATION);
                return S_OK;
            });
        }

        /// <summary>
        /// The checksum of the last Checksum operation.
        /// </summary>
        public ushort GetChecksum()
        {
            return lastChecksum;
        }

        /// <summary>
        /// Takes the target with the acquire mode, as the operations do first.
        /// </summary>
        public void actAcquire()
        {
            RunOperation("Acquire", Acquire);
        }

        /// <summary>
        /// Resets the target so that it runs, as Program's auto reset does.
        /// </summary>
        public void actRun()
        {
            RunOperation("Run", delegate
            {
                // Needs only an open port: no acquire or silicon ID check comes before the reset.
                if (programmer == null)
                    return Fail("No port is open");
                programmer.Reset();
                Log("Run", "Target reset", LogRowType.INFORMATION);
                return S_OK;
            });
        }

        public void actUpgradeFirmware()
        {
            RunOperation("Upgrade Firmware", delegate
            {
                if (programmer == null)
                    return Fail("No port is open");
                // UpgradeFirmware's return value goes into the log text.
                Log("Firmware", "Upgraded to " + programmer.UpgradeFirmware(), LogRowType.INFORMATION);
                return S_OK;
            });
        }

        #endregion

        #region Memory list

        public void actScanMemListFromHex()
        {
            if (hexRows == null)
            {
                Error("Memory list", "No HEX file is loaded");
                return;
            }
            // Keeps the device memories that contain at least one row's start address, e.g. a row
            // at 0x1000 selects a memory at 0x0 of size 0x10000. A row that starts before a memory
            // and runs into it does not select it.
            actSetMemList(Programmer.GetMemories(deviceName).Where(m => hexRows.Any(r => r.Key >= m.StartAddress && r.Key < m.StartAddress + m.Size)).ToList(), true, true);
        }

        public void actScanMemListFromDevice()
        {
            if (programmer == null)
            {
                Error("Memory list", "No port is open");
                return;
            }
            actSetMemList(programmer.GetMemories(), false, true);
        }

        public void actSetMemList(List<CyMemBase> memTypesList, bool isScannedFromHex, bool selectDefaults)
        {
            // fMemListFromHex records whether the list came from the HEX file (true) or from the
            // target (false).
            memList = memTypesList;
            fMemListFromHex = isScannedFromHex;
            ToViews(v => v.actSetMemList(memTypesList, isScannedFromHex, selectDefaults));
        }

        #endregion

        #region Custom checksum

        /// <summary>
        /// From the GUI (the main form's thread) the dialog asks for the ranges first; automation
        /// calls from other threads use the cached ones.
        /// </summary>
        public void actCustomChecksum()
        {
            // Cancel returns without running; on OK the dialog's values replace the cached ones
            // before the run reads them.
            if (!frmMain.InvokeRequired)
            {
                using (frmCustomChecksum dialog = new frmCustomChecksum())
                {
                    dialog.SetAddressRanges(customRanges);
                    dialog.SetIsIncludeRanges(fCustomIncludeRanges);
                    dialog.SetChecksumMask(customMask);
                    if (dialog.ShowDialog(frmMain) != DialogResult.OK)
                        return;
                    CacheCustomChecksumAddressRanges(dialog.GetAddressRanges());
                    CacheCustomChecksumIsIncludeRanges(dialog.GetIsIncludeRanges());
                    CacheCustomChecksumMask(dialog.GetChecksumMask());
                }
            }
            RunOperation("Custom Checksum", CustomChecksum);
        }

        /// <summary>
        /// The masked sum of the bytes of each range (or of each gap between the ranges, when
        /// excluding), and their masked total.
        /// </summary>
        private int CustomChecksum()
        {
            // Results are cleared first, so after a failure GetCustomChecksumResults returns
            // E_FAIL instead of older results.
            customResults = null;
            customTotal = null;
            int hr = Acquire();
            if (hr < 0)
                return hr;
            if (customRanges == null || customRanges.Count == 0)
                return Fail("No address ranges are set");

            // When excluding, the gaps are taken within 0 .. size − 1 of the first memory's size,
            // e.g. size 0x1000 and range 0x100–0x1FF give 0x0–0xFF and 0x200–0xFFF.
            List<uint[]> ranges = fCustomIncludeRanges ? customRanges : InvertRanges(customRanges, programmer.GetMemories()[0].Size);
            List<uint[]> results = new List<uint[]>();
            uint total = 0;
            foreach (uint[] range in ranges)
            {
                // Both ends are inclusive, so 0x100–0x1FF reads 0x100 bytes.
                byte[] data = programmer.Read(range[0], (int)(range[1] - range[0] + 1));
                if (data == null)
                    return Fail(string.Format("Cannot read 0x{0:X8} - 0x{1:X8}", range[0], range[1]));
                // Each result is masked alone, but the total masks the unmasked sum once, so the
                // two can differ. E.g. mask 0xF0 with sums 0x1F and 0x01 shows 0x10 and 0x00, yet
                // the total is 0x20.
                uint sum = (uint)data.Sum(b => b);
                total += sum;
                results.Add(new[] { range[0], range[1], sum & customMask });
                Log("Custom Checksum", string.Format("0x{0:X8} - 0x{1:X8}: 0x{2:X8}", range[0], range[1], sum & customMask), LogRowType.INFORMATION);
            }
            customResults = results;
            // The total spans the lowest start to the highest end used; DefaultIfEmpty gives 0 and
            // 0 when excluding leaves no gaps.
            customTotal = new[] { ranges.Select(r => r[0]).DefaultIfEmpty().Min(), ranges.Select(r => r[1]).DefaultIfEmpty().Max(), total & customMask };
            Log("Custom Checksum", string.Format("Total: 0x{0:X8}", customTotal[2]), LogRowType.INFORMATION);
            return S_OK;
        }

        /// <summary>
        /// The gaps that the ranges leave in 0 .. size - 1.
        /// </summary>
        private static List<uint[]> InvertRanges(List<uint[]> ranges, uint size)
        {
            List<uint[]> gaps = new List<uint[]>();
            // next is a long so range[1] + 1 cannot wrap for a range ending at 0xFFFFFFFF.
            long next = 0;
            foreach (uint[] range in ranges.OrderBy(r => r[0]))
            {
                // Sorting by start and keeping the furthest end seen leaves no gap between
                // overlapping or touching ranges.
                if (range[0] > next)
                    gaps.Add(new[] { (uint)next, range[0] - 1 });
                next = Math.Max(next, (long)range[1] + 1);
            }
            // A final gap runs from past the furthest end to size − 1; ranges beyond size add
            // nothing.
            if (next < size)
                gaps.Add(new[] { (uint)next, size - 1 });
            return gaps;
        }

        public Int32 GetCustomChecksumResults(out List<UInt32[]> checksumRanges, out UInt32[] checksumTotal)
        {
            // Hands out the stored lists themselves; E_FAIL means no custom checksum has passed
            // since the last run started.
            checksumRanges = customResults;
            checksumTotal = customTotal;
            return customResults == null ? E_FAIL : S_OK;
        }

        public Int32 actSetCustomChecksumIsIncludeRanges(bool isIncludeRanges)
        {
            CacheCustomChecksumIsIncludeRanges(isIncludeRanges);
            return S_OK;
        }

        public Int32 actSetCustomChecksumMask(UInt32 mask)
        {
            CacheCustomChecksumMask(mask);
            return S_OK;
        }

        public Int32 actSetCustomChecksumAddressRanges(List<UInt32[]> addressRanges)
        {
            // E.g. {0x100, 0x1FF} passes and {0x100, 0x1FE} fails. A null list or a null element
            // fails too, and the cached ranges are left unchanged.
            if (addressRanges == null || addressRanges.Any(r => r == null || r.Length != 2 || r[1] < r[0] || r[0] % 4 != 0 || (r[1] + 1) % 4 != 0))
                return Error("Custom Checksum", "Each address range needs a word-aligned start and an end not below it that ends a word");
            CacheCustomChecksumAddressRanges(addressRanges);
            return S_OK;
        }

        public bool GetCustomChecksumIsIncludeRanges() { return fCustomIncludeRanges; }
        public void CacheCustomChecksumIsIncludeRanges(bool isIncludeRanges) { fCustomIncludeRanges = isIncludeRanges; }
        public UInt32 GetCustomChecksumMask() { return customMask; }
        public void CacheCustomChecksumMask(UInt32 mask) { customMask = mask; }
        public List<UInt32[]> GetCustomChecksumAddressRanges() { return customRanges; }
        /// <summary>
        /// These cache setters store values as given; among them only
        /// actSetCustomChecksumAddressRanges checks ranges before calling them.
        /// </summary>
        public void CacheCustomChecksumAddressRanges(List<UInt32[]> addressRanges) { customRanges = addressRanges; }

        #endregion

        #region JTAG

        /// <summary>
        /// Shows the programmer's chain in the JTAG control and makes its first device active.
        /// </summary>
        public Int32 actJtagEnumerateDevices(out string[] jtagIDs)
        {
            ushort[] ir = null;
            // A null from JtagEnumerate with an open port is reported as a protocol that is not
            // JTAG.
            jtagIDs = programmer == null ? null : programmer.JtagEnumerate(out ir);
            if (jtagIDs == null)
                return Error("JTAG", programmer == null ? "No port is open" : "The protocol is not JTAG");
            Log("JTAG", jtagIDs.Length + " devices: " + string.Join(", ", jtagIDs), LogRowType.INFORMATION);
            // Each device gets a DR length of 1 and device 0 is made active, while the IR lengths
            // come from the programmer.
            ushort[] dr = jtagIDs.Select(id => (ushort)1).ToArray();
            jtagBus.SetChain(jtagIDs, ir, dr, 0);
            return actJtagSetBusConfig(0, ir, dr);
        }

        public Int32 actJtagSetBusConfig(Int32 activeDevice, UInt16[] ir, UInt16[] dr)
        {
            // E.g. three devices need three IR and three DR lengths and allow active indexes 0 to
            // 2.
            if (ir == null || dr == null || ir.Length != dr.Length || activeDevice < 0 || activeDevice >= ir.Length)
                return Error("JTAG", "IR and DR need one length per device, and the active device must be one of them");
            // With no port open the chain is only stored in jtagBus; with one, the programmer must
            // accept it first.
            if (programmer != null && !programmer.SetJtagChain(activeDevice, ir, dr))
                return Error("JTAG", "The IR lengths do not match the programmer's chain");
            // Known IDs are kept when the device count matches; otherwise each device shows "?".
            string[] ids = jtagBus.Ids.Length == ir.Length ? jtagBus.Ids : ir.Select(x => "?").ToArray();
            jtagBus.SetChain(ids, ir, dr, activeDevice);
            Log("JTAG", "Active device " + activeDevice + " of " + ir.Length, LogRowType.INFORMATION);
            return Succeeded();
        }

        /// <summary>
        /// Writes "ACTIVE n", then one line per device: "ID IR DR".
        /// </summary>
        public void actJtagSaveConfig(string filePath)
        {
            // A two-device chain gives three lines: the ACTIVE line and one per device.
            List<string> lines = new List<string> { "ACTIVE " + jtagBus.ActiveDevice };
            for (int i = 0; i < jtagBus.Ids.Length; i++)
                lines.Add(string.Format("{0} {1} {2}", jtagBus.Ids[i], jtagBus.IrLengths[i], jtagBus.DrLengths[i]));
            try
            {
                File.WriteAllLines(filePath, lines);
                Log("JTAG", "Chain saved to " + filePath, LogRowType.INFORMATION);
            }
            catch (Exception ex)
            {
                Error("JTAG", ex.Message);
            }
        }

        public void actJtagLoadConfig(string filePath)
        {
            try
            {
                // Empty lines are dropped; the first line must be the ACTIVE line. A bad device
                // line throws before anything changes, but a bad ACTIVE value throws after the
                // chain is already shown with device 0 active.
                string[][] lines = File.ReadAllLines(filePath).Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).Where(l => l.Length > 0).ToArray();
                string[][] devices = lines.Skip(1).ToArray();
                ushort[] ir = devices.Select(d => ushort.Parse(d[1])).ToArray(), dr = devices.Select(d => ushort.Parse(d[2])).ToArray();
                jtagBus.SetChain(devices.Select(d => d[0]).ToArray(), ir, dr, 0);
                Log("JTAG", "Chain loaded from " + filePath, LogRowType.INFORMATION);
                // The saved active index goes through actJtagSetBusConfig, which also checks the
                // chain against the programmer when a port is open.
                actJtagSetBusConfig(int.Parse(lines[0][1]), ir, dr);
            }
            catch (Exception ex)
            {
                Error("JTAG", filePath + ": " + ex.Message);
            }
        }

        #endregion

        #region ICyDesignerIntegration

        /// <summary>
        /// Every log row then also goes to the handler: the row type as code, the text as param.
        /// </summary>
        public void Cy_SetEventHandler(IProgrammerEvents eventHandler)
        {
            // Null removes the handler.
            statusHandler = eventHandler == null ? null : new SetCyDesignerDownloadStatus(eventHandler.OnStatusUpdate);
        }

        public void Cy_SetMp3Handle(long mp3Handle)
        {
            this.mp3Handle = mp3Handle;
        }

        public void Cy_SetJtagChainConfig(int selectedDevice, ushort[] ir, ushort[] dr)
        {
            actJtagSetBusConfig(selectedDevice, ir, dr);
        }

        /// <summary>
        /// Opens the cached port, unless it is the open one.
        /// </summary>
        public int Cy_InitPSoC3()
        {
            if (mp3Handle != 0)
                Log("Designer", string.Format("Programmer handle 0x{0:X}", mp3Handle), LogRowType.NOTE);
            // Opens the port GetPortName returns, through actSetActivePort.
            return actSetActivePort(GetPortName());
        }

        public void Cy_PSoC3_Program()
        {
            // Starts the worker and returns at once; IsBusy or WaitWhileBusy tell the caller when
            // it has ended.
            actProgram();
        }

        #endregion
    }
}
