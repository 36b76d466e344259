/*
 * Checks the custom checksum of the programmed target: ranges typed in the dialog, ranges set
 * through the Document's act methods, excluded ranges with a mask, and the splitting of one span
 * into equal steps. Each test but the last programs TestApp's HEX file first, so the sums come
 * from its bytes. A run started on the form's thread shows frmCustomChecksum; one started from
 * another thread shows no dialog. Either way the results are read with GetCustomChecksumResults
 * once IsBusy turns false: per range its start, end and checksum, and a total whose range, in the
 * case checked, runs from the first start to the last end.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PSoC_Programmer;
using Xunit;

namespace PSoC_Programmer.Tests
{
    public class CustomChecksumTests
    {
        private static TestApp Programmed()
        {
            TestApp app = TestApp.Connected();
            // Programming must succeed, so the checksums below are taken over the written data.
            Assert.Equal(0, app.Run(d => d.actProgram()));
            return app;
        }

        /// <summary>
        /// Opens the dialog as the tool bar does and returns it once shown, with its Calculate button.
        /// </summary>
        private static frmCustomChecksum OpenDialog(TestApp app, out Button calculate)
        {
            // The action is posted with BeginInvoke instead of run through Ui, so the test thread
            // is not held while the dialog is open.
            app.Form.BeginInvoke(new MethodInvoker(() => app.Doc.actCustomChecksum()));
            frmCustomChecksum dialog = null;
            // Only a visible dialog counts, so one that is built but not yet shown is not
            // returned.
            TestApp.WaitFor(() => (dialog = app.Ui(() => Application.OpenForms.OfType<frmCustomChecksum>().FirstOrDefault(f => f.Visible))) != null, "the custom checksum dialog");
            calculate = app.Ui(() => dialog.Controls.Find("btnCalculateChecksum", true).Cast<Button>().Single());
            return dialog;
        }

        /// <summary>
        /// Runs the checksum off the form's thread, as RemoteTester calls it: no dialog.
        /// </summary>
        private static int Calculate(TestApp app, out List<uint[]> ranges, out uint[] total)
        {
            app.Doc.actCustomChecksum();
            TestApp.WaitFor(() => !app.Doc.IsBusy(), "the custom checksum's end");
            // Results are read after IsBusy turns false; a negative return means the run left
            // none.
            return app.Doc.GetCustomChecksumResults(out ranges, out total);
        }

        private static void Type(DataGridView grid, int row, int column, string text)
        {
            // Goes through the grid's own edit path (begin the edit, set the editing control's
            // text, mark the cell dirty, end the edit), so the value is committed as if typed and
            // the dialog's checks run on it.
            grid.CurrentCell = grid.Rows[row].Cells[column];
            grid.BeginEdit(true);
            grid.EditingControl.Text = text;
            grid.NotifyCurrentCellDirty(true);
            grid.EndEdit();
        }

        [Fact]
        public void TheDialogsRangesGiveAChecksumEachAndATotal()
        {
            using (TestApp app = Programmed())
            {
                Button calculate;
                List<uint[]> ranges = null;
                uint[] total = null;
                // The user types two ranges over the cached ones; a reversed one keeps Calculate disabled.
                app.Doc.CacheCustomChecksumAddressRanges(new List<uint[]> { new uint[] { 0x2000, 0x2003 }, new uint[] { 0x3000, 0x3003 } });
                frmCustomChecksum dialog = OpenDialog(app, out calculate);
                DataGridView grid = app.Ui(() => dialog.Controls.Find("dgvAddressRanges", true).Cast<DataGridView>().Single());
                // Row 1 ends at 0xFFF, before its start at 0x1000, so Calculate stays off.
                app.Ui(() => { Type(grid, 0, 0, "0"); Type(grid, 0, 1, "1F"); Type(grid, 1, 0, "0x1000"); Type(grid, 1, 1, "FFF"); });
                Assert.False(app.Ui(() => calculate.Enabled));
                // An end that does not end a word, then a start that does not begin one, keep it disabled too.
                app.Ui(() => Type(grid, 1, 1, "100E"));
                Assert.False(app.Ui(() => calculate.Enabled));
                // A start of 2 is refused although it is even, so a word here is wider than two
                // bytes.
                app.Ui(() => { Type(grid, 1, 1, "100F"); Type(grid, 0, 0, "2"); });
                Assert.False(app.Ui(() => calculate.Enabled));
                app.Ui(() => Type(grid, 0, 0, "0"));
                // With 0 to 0x1F and 0x1000 to 0x100F both valid, Calculate is enabled.
                Assert.True(app.Ui(() => calculate.Enabled));
                app.Ui(() => calculate.PerformClick());
                // Results are read as soon as they are non-negative and the run has ended.
                TestApp.WaitFor(() => app.Doc.GetCustomChecksumResults(out ranges, out total) >= 0 && !app.Doc.IsBusy(), "the custom checksum's results");

                // 528 over the 32 bytes of the first range and 2680 over the 16 bytes of the
                // second; the total is 528 + 2680 = 3208 = 0x0C88, from 0x0000 to 0x100F, and is
                // logged with eight hex digits.
                Assert.Equal(new uint[] { 0x0000, 0x001F, 528 }, ranges[0]);
                Assert.Equal(new uint[] { 0x1000, 0x100F, 2680 }, ranges[1]);
                Assert.Equal(new uint[] { 0x0000, 0x100F, 0x0C88 }, total);
                Assert.Contains("Total: 0x00000C88", app.Log());
            }
        }

        [Fact]
        public void ExcludedRangesAreInvertedAndTheMaskApplies()
        {
            using (TestApp app = Programmed())
            {
                // Excluding 0 to 0x1F turns into the one range from 0x20 to the last byte of the
                // 128 KB flash.
                Assert.Equal(0, app.Doc.actSetCustomChecksumAddressRanges(new List<uint[]> { new uint[] { 0x0000, 0x001F } }));
                Assert.Equal(0, app.Doc.actSetCustomChecksumIsIncludeRanges(false));
                Assert.Equal(0, app.Doc.actSetCustomChecksumMask(0xFF));
                List<uint[]> ranges;
                uint[] total;
                Assert.Equal(0, Calculate(app, out ranges, out total));
                // That range sums to 2680, as the second range above does, and the mask keeps the
                // low byte: 2680 is 0x0A78, so 0x78 is left, both for the range and for the total.
                Assert.Equal(new uint[] { 0x0020, 128 * 1024 - 1, 2680 & 0xFF }, ranges.Single());
                Assert.Equal(2680u & 0xFF, total[2]);

                // Excluding the whole flash leaves no range and a total of 0.
                app.Doc.actSetCustomChecksumAddressRanges(new List<uint[]> { new uint[] { 0, 128 * 1024 - 1 } });
                Assert.Equal(0, Calculate(app, out ranges, out total));
                Assert.Empty(ranges);
                Assert.Equal(0u, total[2]);

                // A failed run leaves no results.
                app.Doc.actSetCustomChecksumIsIncludeRanges(true);
                // 0x30000 lies past the 0x20000 bytes of a 128 KB flash, so the run fails.
                app.Doc.actSetCustomChecksumAddressRanges(new List<uint[]> { new uint[] { 0x30000, 0x3000F } });
                Assert.True(Calculate(app, out ranges, out total) < 0);

                // Set directly, a reversed range, a start of 2 and an end of 0x1E are each refused
                // with a negative code, as they are in the dialog.
                Assert.True(app.Doc.actSetCustomChecksumAddressRanges(new List<uint[]> { new uint[] { 0x100, 0x0FF } }) < 0);
                Assert.True(app.Doc.actSetCustomChecksumAddressRanges(new List<uint[]> { new uint[] { 0x2, 0x1F } }) < 0);
                Assert.True(app.Doc.actSetCustomChecksumAddressRanges(new List<uint[]> { new uint[] { 0x0, 0x1E } }) < 0);
            }
        }

        [Fact]
        public void ASpanIsSplitIntoStepsUpToItsEnd()
        {
            using (TestApp app = new TestApp())
            {
                List<uint[]> ranges = app.Ui(delegate
                {
                    using (frmCustomChecksum dialog = new frmCustomChecksum())
                    {
                        // Start, end and step; the dialog needs no connected programmer, so a
                        // plain TestApp and the form's thread are enough.
                        dialog.SetAddressRanges(0x80000000, 0xFFFFFFFF, 0x60000000);
                        return dialog.GetAddressRanges();
                    }
                });
                // 0x80000000 plus the step 0x60000000 ends the first range at 0xDFFFFFFF; the next
                // range starts at 0xE0000000, and a full step from there would pass 0xFFFFFFFF, so
                // it is cut at the span's end instead of wrapping around.
                Assert.Equal(new[] { new uint[] { 0x80000000, 0xDFFFFFFF }, new uint[] { 0xE0000000, 0xFFFFFFFF } }, ranges);
            }
        }
    }
}
