using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using ProgrammerLibrary;
using PSoC_Programmer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PSoC_Programmer.Tests
{
    /// <summary>
    /// The program as Program.Main joins it: a FormMain, with the settings under a key of the
    /// test. Every test's form runs on one UI thread: Mono's X11 driver does not always see a
    /// form of a later UI thread close.
    /// </summary>
    public sealed class TestApp : IDisposable
    {
        public const string Port = "SimProg/1A2B3C4D";
        public FormMain Form;
        public Document Doc;
        private static readonly Control uiThread = StartUiThread();
        private static RegistryKey settingsKey;

        private static Control StartUiThread()
        {
            Control control = null;
            ManualResetEvent ready = new ManualResetEvent(false);
            Thread thread = new Thread(delegate ()
            {
                control = new Control();
                control.Handle.ToInt64();
                ready.Set();
                Application.Run();
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
            return control;
        }

        /// <summary>
        /// A start with fKeepSettings reads what the previous one of its test saved.
        /// </summary>
        public TestApp(bool fKeepSettings = false)
        {
            if (!fKeepSettings)
                FreshSettings();
            ManualResetEvent shown = new ManualResetEvent(false);
            uiThread.Invoke(new MethodInvoker(delegate
            {
                Form = new FormMain();
                Program.frmMain = Form;
                Form.Shown += delegate { shown.Set(); };
                Form.Show();
            }));
            Assert.True(shown.WaitOne(15000));
            Doc = (Document)Form.GetDocument();
        }

        /// <summary>
        /// Points the settings at a new key, out of reach of an earlier test's save that Mono may
        /// still be writing, and holds it open: Mono then keeps it in memory, so a restart reads
        /// what its close saved and not a file being written.
        /// </summary>
        public static void FreshSettings()
        {
            if (settingsKey != null)
                settingsKey.Close();
            ProgrammerSettings.KeyName = @"Software\PSoC_Programmer_Tests\" + Guid.NewGuid().ToString("N");
            settingsKey = Registry.CurrentUser.CreateSubKey(ProgrammerSettings.KeyName);
        }

        /// <summary>
        /// Waits for the condition; after 30 seconds it fails, naming what it waited for.
        /// </summary>
        public static void WaitFor(Func<bool> condition, string what)
        {
            for (Stopwatch watch = Stopwatch.StartNew(); !condition(); Thread.Sleep(10))
                if (watch.Elapsed.TotalSeconds > 30)
                    throw new TimeoutException(what);
        }

        /// <summary>
        /// Started, connected to Port, with WriteHex's file loaded.
        /// </summary>
        public static TestApp Connected()
        {
            TestApp app = new TestApp();
            app.Ui(() => app.Doc.actSetActivePort(Port));
            app.Ui(() => app.Doc.actSetHexFile(WriteHex()));
            return app;
        }

        public T Ui<T>(Func<T> function)
        {
            return (T)Form.Invoke(function);
        }

        public void Ui(Action action)
        {
            Form.Invoke(action);
        }

        /// <summary>
        /// Starts an operation on the form's thread, waits for its end and returns its result.
        /// </summary>
        public int Run(Action<Document> operation)
        {
            Ui(() => operation(Doc));
            WaitFor(() => !Doc.IsBusy(), "the operation's end");
            return Doc.GetLastOpResult();
        }

        public string Log()
        {
            return Ui(() => { Doc.actLogGridCopyAll(); return Doc.GetGridLogData(); });
        }

        /// <summary>
        /// Clicks on the form's thread and returns at once: the click may open a modal window.
        /// </summary>
        public void Click(MethodInvoker click)
        {
            Form.BeginInvoke(click);
        }

        public ToolStripItem Item(string text)
        {
            return Ui(() => Descendants(Form).OfType<ToolStrip>().SelectMany(s => Items(s.Items)).First(i => i.Text == text));
        }

        private static IEnumerable<ToolStripItem> Items(ToolStripItemCollection items)
        {
            return items.Cast<ToolStripItem>().SelectMany(i => new[] { i }.Concat(i is ToolStripMenuItem ? Items(((ToolStripMenuItem)i).DropDownItems) : new ToolStripItem[0]));
        }

        /// <summary>
        /// Waits for a modal window with this title and returns it.
        /// </summary>
        public Form WaitForWindow(string title)
        {
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
            {
                Form window = Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == title && f.Visible));
                if (window != null)
                    return window;
            }
            throw new TimeoutException(title);
        }

        /// <summary>
        /// Answers Mono's file dialog: types the path, clicks the Open or Save button.
        /// </summary>
        public void AnswerFileDialog(string title, string path)
        {
            Form dialog = WaitForWindow(title);
            Ui(delegate
            {
                Descendants(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                Descendants(dialog).OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            });
        }

        public IEnumerable<T> Find<T>() where T : Control
        {
            return Ui(() => Descendants(Form).OfType<T>().ToList());
        }

        private static IEnumerable<Control> Descendants(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        public void Dispose()
        {
            if (!Form.IsDisposed)
                Ui(() => Form.Close());
        }

        /// <summary>
        /// A HEX file of two flash ranges (0x0000: 1..32, 0x1000: 0xA0..0xAF) and 4 EEPROM bytes
        /// behind an extended linear address record. The flash bytes sum to 0x0C88.
        /// </summary>
        public static string WriteHex(string name = "test.hex")
        {
            string path = Path.Combine(Path.GetTempPath(), name);
            File.WriteAllLines(path, new[] {
                Record(0x0000, 0, Enumerable.Range(1, 16)), Record(0x0010, 0, Enumerable.Range(17, 16)),
                Record(0x1000, 0, Enumerable.Range(0xA0, 16)), Record(0, 4, new[] { 0x00, 0xF0 }),
                Record(0x0000, 0, new[] { 0x55, 0x66, 0x77, 0x88 }), Record(0, 1, new int[0]) });
            return path;
        }

        public static string Record(int address, int type, IEnumerable<int> data)
        {
            int[] bytes = new[] { data.Count(), address >> 8, address & 0xFF, type }.Concat(data).ToArray();
            return ":" + string.Concat(bytes.Select(b => b.ToString("X2"))) + ((-bytes.Sum()) & 0xFF).ToString("X2");
        }
    }
}
