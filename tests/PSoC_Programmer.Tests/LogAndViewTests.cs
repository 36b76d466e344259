/*
 * Drives the log grid, the view menu and the About window of a running main form through TestApp,
 * acting on the form's UI thread with Ui and checking both the controls and the Document behind
 * them. Input that the controls only take through protected methods is raised by reflection in
 * Raise. The second test starts the application twice in a row. The first start changes the bars,
 * the view and a column width, then exits. The second start keeps the same settings and checks
 * that they came back.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ProgrammerLibrary;
using PSoC_Programmer;
using Xunit;

namespace PSoC_Programmer.Tests
{
    public class LogAndViewTests
    {
        /// <summary>
        /// Calls a protected member of Control, such as OnKeyDown, by name, so the test feeds input
        /// straight into the handler without a real key press or click. If GetMethod finds no such
        /// name it gives null, and Invoke on that null then throws.
        /// </summary>
        private static void Raise(Control control, string method, object args)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new[] { args });
        }

        [Fact]
        public void LogRowsAreSelectedCopiedSavedAndCleared()
        {
            using (TestApp app = TestApp.Connected())
            {
                ViewLogData log = app.Find<ViewLogData>().Single();
                int rows = app.Ui(() => log.Items.Count);
                // Connecting and loading the HEX file leave rows in the log, and the selection and
                // copy checks below need at least three of them.
                Assert.True(rows >= 3);

                // Ctrl+A selects every row, a left click clears the selection again.
                app.Ui(() => Raise(log, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.A)));
                Assert.Equal(rows, app.Ui(() => log.SelectedIndices.Count));
                app.Ui(() => Raise(log, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)));
                Assert.Equal(0, app.Ui(() => log.SelectedIndices.Count));

                ContextMenuStrip popup = app.Ui(() => log.ContextMenuStrip);
                // Looks a popup item up by its exact text on each call, on the UI thread; Single
                // throws if the text is missing or repeated.
                System.Func<string, ToolStripItem> item = text => app.Ui(() => popup.Items.Cast<ToolStripItem>().Single(i => i.Text == text));

                // Copy takes the selected rows, newest first.
                app.Ui(() => { log.SelectedIndices.Add(0); log.SelectedIndices.Add(1); });
                app.Ui(() => item("Copy").PerformClick());
                string copied = app.Ui(() => Clipboard.GetText());
                // Two selected rows give two non-empty lines. One of them is the row of WriteHex's
                // load, with its columns joined by tabs: 52 data bytes (16 + 16 + 16 flash and 4
                // EEPROM) in 4 data records.
                Assert.Equal(2, copied.Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries).Length);
                Assert.Contains("\t| 52 bytes in 4 records", copied);

                // Save is offered only once the log file exists; Save As names it.
                app.Ui(() => { popup.Show(log, 5, 5); popup.Close(); });
                Assert.False(app.Ui(() => item("Save").Enabled));
                string file = Path.Combine(Path.GetTempPath(), "log-saved-as.txt");
                // Removes a file left by an earlier run, so File.Exists below only turns true
                // through this save.
                File.Delete(file);
                // Click returns at once because Save As opens a modal dialog, which
                // AnswerFileDialog then fills in from this thread.
                app.Click(item("Save As...").PerformClick);
                app.AnswerFileDialog("Save Log As...", file);
                TestApp.WaitFor(() => app.Ui(() => File.Exists(file)), "the log saved as " + file);
                Assert.Equal(file, app.Doc.GetLogFile());
                // The saved file has one line per log row.
                Assert.Equal(rows, File.ReadAllLines(file).Length);
                Assert.Contains("Connected, firmware", File.ReadAllText(file));
                app.Ui(() => { popup.Show(log, 5, 5); popup.Close(); });
                Assert.True(app.Ui(() => item("Save").Enabled));
                app.Ui(() => item("Save").PerformClick());
                // Save writes to the file Save As chose, without a dialog, and gives one line more
                // than Save As did, so the log grew by a row in between.
                Assert.Equal(rows + 1, File.ReadAllLines(file).Length);

                // A row of one column is shown and copied with an empty result.
                app.Ui(() => app.Doc.actSetLogRange(new[] { new[] { "Only an action" } }));
                Assert.Equal("Only an action", app.Ui(() => log.Items[0].Text));
                // The copied text's first line starts with the single column, cut at the first
                // tab.
                Assert.Equal("Only an action", app.Log().Split('\n')[0].Split('\t')[0].Trim());

                app.Ui(() => item("Clear").PerformClick());
                Assert.Equal(0, app.Ui(() => log.Items.Count));
                Assert.Equal(string.Empty, app.Log());
            }
        }

        [Fact]
        public void BarsViewAndColumnWidthsAreKeptAndExitSavesThem()
        {
            using (TestApp app = new TestApp())
            {
                app.Ui(() => app.Item("&Tool Bar").PerformClick());
                app.Ui(() => app.Item("&Status Bar").PerformClick());
                Assert.False(app.Ui(() => app.Find<StatusStrip>().Single().Visible));
                app.Ui(() => app.Item("&Classic").PerformClick());
                // Choosing Classic only records the choice: the active view stays Modern in this
                // run, and only the next start shows Classic checked.
                Assert.Equal(enumViews.CLASSIC, app.Doc.GetView());
                Assert.Equal(enumViews.MODERN, app.Doc.GetActiveViewName());
                app.Ui(() => app.Doc.actSetLogData("Row", "for the widths", LogRowType.NOTE, false));
                app.Ui(() => app.Find<ViewLogData>().Single().Columns[0].Width = 180);
                // Resizing the grid column is written through to the Document at once.
                Assert.Equal(180, app.Doc.GetColumnWidth(0));
                app.Ui(() => app.Item("E&xit").PerformClick());
                Assert.True(app.Form.IsDisposed);
            }
            // Starts again without new settings, so this start reads what the Exit above saved.
            using (TestApp app = new TestApp(true))
            {
                Assert.False(app.Doc.GetToolBarVisibility());
                Assert.False(app.Ui(() => app.Item("&Tool Bar").Visible && ((ToolStripMenuItem)app.Item("&Tool Bar")).Checked));
                Assert.False(app.Ui(() => app.Find<StatusStrip>().Single().Visible));
                Assert.True(app.Ui(() => ((ToolStripMenuItem)app.Item("&Classic")).Checked));
                Assert.False(app.Ui(() => ((ToolStripMenuItem)app.Item("&Modern")).Checked));
                Assert.Equal(180, app.Ui(() => app.Find<ViewLogData>().Single().Columns[0].Width));
                app.Ui(() => app.Item("&Status Bar").PerformClick());
                Assert.True(app.Ui(() => app.Find<StatusStrip>().Single().Visible));
            }
        }

        [Fact]
        public void AboutShowsTheVersion()
        {
            using (TestApp app = new TestApp())
            {
                app.Click(app.Item("&About...").PerformClick);
                Form about = app.WaitForWindow("About");
                // The About window keeps its text in a private field, which is read here by
                // reflection.
                string text = (string)about.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(about);
                // The version shown must be the version of the assembly that holds Document.
                Assert.Contains("Version " + typeof(Document).Assembly.GetName().Version, text);
                app.Ui(() => about.Close());
            }
        }
    }
}
