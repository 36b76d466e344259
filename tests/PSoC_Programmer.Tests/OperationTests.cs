/*
 * Runs Document's HEX file, programming and option operations against the simulated programmer at
 * TestApp.Port. It checks results, status bar flags, log rows and target memory. Background
 * operations are started on the UI thread by TestApp.Run, which waits until IsBusy clears and
 * returns GetLastOpResult; synchronous calls go through Ui. Most tests begin from
 * TestApp.Connected, so WriteHex's file is loaded and its 0x0C88 checksum and 52 data bytes apply.
 * ProgrammerOptionsChangeWhatProgramDoes also opens the programmer directly, to seed and read
 * target bytes beside the Document.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PP_COM_Wrapper;
using ProgrammerLibrary;
using ProgrammerLibrary.MemDescriptors;
using PSoC_Programmer;
using Xunit;

namespace PSoC_Programmer.Tests
{
    public class OperationTests
    {
        [Fact]
        public void HexFileLoadsFromTheRecentList()
        {
            using (TestApp app = new TestApp())
            {
                string first = TestApp.WriteHex("first.hex"), second = TestApp.WriteHex("second.hex");
                app.Ui(() => app.Doc.actSetActivePort(TestApp.Port));
                // With a port open but no HEX file chosen, Program stays disabled; choosing a file
                // in the dialog enables it.
                Assert.False(app.Ui(() => app.Item("Program").Enabled));
                app.Click(app.Item("&Open...").PerformClick);
                // Answers the modal dialog that the Click above left open.
                app.AnswerFileDialog("Open HEX file", first);
                TestApp.WaitFor(() => app.Doc.GetHexFile() == first, "the HEX file chosen in the dialog");
                Assert.True(app.Ui(() => app.Item("Program").Enabled));
                app.Ui(() => app.Doc.actSetHexFile(second));
                // The recent list puts the newest file first.
                Assert.Equal(new[] { second, first }, app.Doc.GetHexFileList().Take(2));
                Assert.Contains("52 bytes in 4 records", app.Log());

                ToolStripMenuItem recent = (ToolStripMenuItem)app.Item("&Recent Files");
                // Recent items carry their path in Tag. Clicking one loads that file and moves it
                // to the head of the list.
                app.Ui(() => recent.DropDownItems.Cast<ToolStripItem>().Single(i => (string)i.Tag == first).PerformClick());
                Assert.Equal(first, app.Doc.GetHexFile());
                Assert.Equal(first, app.Doc.GetHexFileList()[0]);
                // The list handed back as it was read keeps its files.
                app.Ui(() => app.Doc.CacheHexFileList(app.Doc.GetHexFileList()));
                Assert.Equal(new[] { first, second }, app.Doc.GetHexFileList().Take(2));

                Dictionary<uint, List<byte>> blocks;
                // The records at 0x0000 and 0x0010 touch, so clipping them at 0x0008 gives one
                // block of bytes 9..32, 24 bytes in all. The 0x1000 record gives 0x1000..0x1003, 4
                // bytes, so the end address 0x1003 counts as inside the range. A result of 0 means
                // success.
                Assert.Equal(0, app.Doc.actHexGetDataBlocksInRange(0x0008, 0x1003, out blocks));
                Assert.Equal(new uint[] { 0x0008, 0x1000 }, blocks.Keys.OrderBy(k => k));
                Assert.Equal(Enumerable.Range(9, 24).Select(b => (byte)b), blocks[0x0008]);
                Assert.Equal(4, blocks[0x1000].Count);

                // A missing file fails with a negative result and leaves the loaded file in place.
                app.Ui(() => app.Doc.actSetHexFile("/nonexistent/missing.hex"));
                Assert.True(app.Doc.GetLastOpResult() < 0);
                Assert.Equal(first, app.Doc.GetHexFile());
            }
        }

        /// <summary>
        /// Each record holds 4 data bytes, 01..04, at 0x0000 with type 0. Its correct checksum is
        /// F2, since 04+00+00+00+01+02+03+04 = 0x0E and -0x0E &amp; 0xFF = 0xF2. F1 breaks the
        /// checksum; a count of 05 does not match the four bytes; XX is not hex. The last record is
        /// valid and fails only because no type-1 end record follows it.
        /// </summary>
        [Theory]
        [InlineData(":0400000001020304F1", "wrong checksum")]
        [InlineData(":0500000001020304F2", "wrong length")]
        [InlineData(":04000000010203XXF2", "Could not find any recognizable digits")]
        [InlineData(":0400000001020304F2", "end-of-file record is missing")]
        public void ABadHexFileIsAnErrorRowAndKeepsThePreviousFile(string record, string error)
        {
            using (TestApp app = new TestApp())
            {
                string good = TestApp.WriteHex(), bad = Path.Combine(Path.GetTempPath(), "bad.hex");
                File.WriteAllText(bad, record + "\n");
                app.Ui(() => app.Doc.actSetHexFile(good));
                // Loading the bad file after a good one shows that the failure does not replace
                // the current file.
                app.Ui(() => app.Doc.actSetHexFile(bad));
                Assert.True(app.Doc.GetLastOpResult() < 0);
                Assert.Contains(error, app.Doc.GetLastError());
                Assert.Contains("HEX file " + bad, app.Log());
                Assert.Equal(good, app.Doc.GetHexFile());
            }
        }

        [Fact]
        public void ProgramVerifyChecksumReadEraseAndPatch()
        {
            using (TestApp app = TestApp.Connected())
            {
                // With verification on, Program also verifies and logs a Verified row.
                app.Ui(() => app.Doc.actSetVerificationOption(true));
                Assert.Equal(0, app.Run(d => d.actProgram()));
                Assert.True(app.Doc.GetStatus(enumStatusBar.PASS));
                Assert.Contains("| Verified", app.Log());
                Assert.Equal(0, app.Run(d => d.actVerify()));
                Assert.Equal(0, app.Run(d => d.actChecksum()));
                // 0x0C88 is the sum of the flash bytes: 1..32 gives 0x210 and 0xA0..0xAF gives
                // 0xA78. The 4 EEPROM bytes are not counted.
                Assert.Equal(0x0C88, app.Doc.GetChecksum());
                Assert.Contains("0x0C88", app.Log());

                string read = Path.Combine(Path.GetTempPath(), "read.hex");
                // The first 16 bytes come back as the same record that WriteHex wrote at 0x0000.
                Assert.Equal(0, app.Run(d => d.actReadToHex(read, HexReadType.NON_BLANK)));
                Assert.Contains(TestApp.Record(0x0000, 0, Enumerable.Range(1, 16)), File.ReadAllLines(read));

                // Erasing block 16 clears the range at 0x1000, so Verify fails there and sets the
                // FAIL status.
                Assert.Equal(0, app.Run(d => d.actEraseBlock(16, 0)));
                Assert.True(app.Run(d => d.actVerify()) < 0);
                Assert.True(app.Doc.GetStatus(enumStatusBar.FAIL));
                Assert.Contains("Verify mismatch at 0x00001000", app.Doc.GetLastError());
                Assert.Contains("Verify mismatch at 0x00001000", app.Log());

                // Patch rewrites only the records that differ from the HEX file; after the block
                // erase that is the one at 0x1000.
                Assert.Equal(0, app.Run(d => d.actPatch()));
                Assert.Contains("1 records differed", app.Log());
                Assert.Equal(0, app.Run(d => d.actEraseAll()));
                Assert.True(app.Run(d => d.actVerify()) < 0);

                // What Read to HEX wrote holds what was programmed.
                app.Ui(() => app.Doc.actSetHexFile(read));
                Assert.Equal(0, app.Run(d => d.actProgram()));
                // Switching back to WriteHex's file before Verify compares what the read file
                // programmed against the original.
                app.Ui(() => app.Doc.actSetHexFile(TestApp.WriteHex()));
                Assert.Equal(0, app.Run(d => d.actVerify()));
            }
        }

        [Fact]
        public void PowerFirmwareAndMemoryList()
        {
            using (TestApp app = TestApp.Connected())
            {
                // Toggling power runs synchronously on the UI thread and flips the POWERED status
                // on each call.
                Assert.Equal(0, app.Ui(() => app.Doc.actTogglePower()));
                Assert.True(app.Doc.GetStatus(enumStatusBar.POWERED));
                int power;
                Assert.Equal(0, app.Doc.GetPower(out power));
                Assert.Equal(0, power);
                Assert.Equal(0, app.Ui(() => app.Doc.actTogglePower()));
                Assert.False(app.Doc.GetStatus(enumStatusBar.POWERED));

                // After the upgrade, the reported firmware version equals
                // Programmer.LatestFirmware and the log names it.
                Assert.Equal(0, app.Run(d => d.actUpgradeFirmware()));
                string version;
                app.Doc.GetFirmwareVersion(out version);
                Assert.Equal(Programmer.LatestFirmware, version);
                Assert.Contains("Upgraded to " + Programmer.LatestFirmware, app.Log());

                List<CyMemBase> memories;
                bool fromHex;
                // Scanning the HEX file marks the list as from the file. WriteHex's extended
                // address record puts 4 bytes at 0x00F00000, which gives an EEPROM entry next to
                // Flash.
                app.Ui(() => app.Doc.actScanMemListFromHex());
                app.Doc.GetMemList(out memories, out fromHex);
                Assert.True(fromHex);
                Assert.Equal(new[] { "Flash", "EEPROM" }, memories.Select(m => m.Name));
                // Scanning the device gives a list not from the file, whose first memory is 128
                // KB.
                app.Ui(() => app.Doc.actScanMemListFromDevice());
                app.Doc.GetMemList(out memories, out fromHex);
                Assert.False(fromHex);
                Assert.Equal(128 * 1024u, memories[0].Size);
            }
        }

        [Fact]
        public void AbortEndsARunningProgramFailedAndOperationsWaitWhileBusy()
        {
            using (TestApp app = TestApp.Connected())
            {
                string big = Path.Combine(Path.GetTempPath(), "big.hex");
                // Writes 2000 records of 16 bytes, 32000 bytes at 0x0000..0x7CFF. Each record is
                // filled with its index masked to a byte, and an end record closes the file. The
                // file is large enough that Program is still running 100 ms later.
                File.WriteAllLines(big, Enumerable.Range(0, 2000).Select(i => TestApp.Record(i * 16, 0, Enumerable.Repeat(i & 0xFF, 16)))
                    .Concat(new[] { TestApp.Record(0, 1, new int[0]) }));
                app.Ui(() => app.Doc.actSetHexFile(big));
                // Started through Ui without waiting, so Program is still busy on the next lines.
                app.Ui(() => app.Doc.actProgram());
                Assert.True(app.Doc.IsBusy());
                Assert.True(app.Doc.GetStatus(enumStatusBar.BUSY));
                // The toolbar's Program button is disabled while an operation runs.
                Assert.False(app.Find<ToolStrip>().First().Items.Cast<ToolStripItem>().Single(i => i.Text == "Program").Enabled);
                Thread.Sleep(100);
                // Abort ends the running Program, which then logs Failed: Aborted.
                app.Ui(() => app.Doc.actAbort());
                // Verify, started while Program runs, runs after it and gives its own result.
                Assert.True(app.Run(d => d.actVerify()) < 0);
                // The aborted Program left the target unlike big.hex, so the queued Verify reports
                // a mismatch.
                Assert.StartsWith("Verify mismatch", app.Doc.GetLastError());
                Assert.Contains("Failed: Aborted", app.Log());
            }
        }

        [Fact]
        public void ProgrammerOptionsChangeWhatProgramDoes()
        {
            using (TestApp app = TestApp.Connected())
            {
                // Opens the programmer at Port directly, beside the Document's connection, to
                // write and read target bytes the HEX file does not touch.
                Programmer programmer = Programmer.Open(TestApp.Port);
                Assert.Equal(0, app.Run(d => d.actEraseAll()));
                // 0x2000 lies outside every record WriteHex writes.
                programmer.Write(0x2000, new byte[] { 0x42 });

                // A partial program keeps what the HEX file does not cover.
                app.Doc.actSetPartialProgram(true);
                Assert.Equal(0, app.Run(d => d.actProgram()));
                Assert.Equal(0x42, programmer.Read(0x2000, 1)[0]);
                app.Doc.actSetPartialProgram(false);
                Assert.Equal(0, app.Run(d => d.actProgram()));
                // A full program leaves 0 at 0x2000.
                Assert.Equal(0, programmer.Read(0x2000, 1)[0]);

                // Clear EEPROM runs before the EEPROM bytes of the HEX file are written.
                programmer.Write(0x00F00010, new byte[] { 0x42 });
                app.Doc.actSetClearEEPROM(true);
                Assert.Equal(0, app.Run(d => d.actProgram()));
                // 0x00F00000 gets the HEX file's 0x55, while 0x00F00010, outside its 4 EEPROM
                // bytes, is cleared back to 0.
                Assert.Equal(0x55, programmer.Read(0x00F00000, 1)[0]);
                Assert.Equal(0, programmer.Read(0x00F00010, 1)[0]);

                // A locked chip can no longer be read until it is erased.
                app.Doc.actSetChipLock(true);
                Assert.Equal(0, app.Run(d => d.actProgram()));
                // Once locked by programming, the chip refuses Checksum until Erase All runs.
                Assert.True(app.Run(d => d.actChecksum()) < 0);
                Assert.Contains("locked", app.Doc.GetLastError());
                app.Doc.actSetChipLock(false);
                Assert.Equal(0, app.Run(d => d.actEraseAll()));
                Assert.Equal(0, app.Run(d => d.actChecksum()));

                // Auto reset lets the target run after programming.
                app.Doc.CacheAutoReset(true);
                Assert.Equal(0, app.Run(d => d.actProgram()));
                Assert.True(programmer.Running);

                // With firmware auto-update a connection upgrades an old firmware.
                app.Doc.CacheFwAutoUpdate(true);
                // The SimKit port connects with a firmware that the automatic upgrade then
                // replaces.
                Assert.Equal(0, app.Run(d => d.actSetActivePort("SimKit/0E1F2A3B")));
                Assert.Contains("Upgraded to " + Programmer.LatestFirmware, app.Log());
            }
        }

        [Fact]
        public void AnotherDeviceFailsAcquireUnlessStrictIsOff()
        {
            using (TestApp app = TestApp.Connected())
            {
                // The chosen device differs from the connected chip, so under the default strict
                // setting acquiring fails on the Silicon ID.
                app.Ui(() => app.Doc.actSetActiveDevice("M3-256K"));
                Assert.True(app.Run(d => d.actVerify()) < 0);
                Assert.Contains("Silicon ID", app.Doc.GetLastError());
                // With strict off, the mismatch is only logged and Erase All goes on.
                app.Doc.CacheStrict(0);
                Assert.Equal(0, app.Run(d => d.actEraseAll()));
                Assert.Contains("is not the one of M3-256K", app.Log());
            }
        }
    }
}
