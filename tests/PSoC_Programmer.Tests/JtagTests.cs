/*
 * Checks the JTAG chain view: enumerating the chain of the connected programmer into the JTAG_BUS
 * control, choosing another active device there, saving the chain to a file and loading it into a
 * fresh program, and setting a chain through actJtagSetBusConfig before the port is open. The
 * programmer behind TestApp.Port answers a two-device chain with IR lengths 4 and 8, and refuses
 * to acquire over JTAG while its active device is not the first. Programmer.Open returns the same
 * Programmer for the port in every test, so an active device chosen in one test carries over into
 * the next.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JTAG_BUS_CONTROL;
using PP_COM_Wrapper;
using Xunit;

namespace PSoC_Programmer.Tests
{
    public class JtagTests
    {
        [Fact]
        public void TheChainIsEnumeratedChangedSavedAndLoadedBack()
        {
            // Deleted first, so the later wait for the file cannot be satisfied by a file left
            // from an earlier run.
            string file = Path.Combine(Path.GetTempPath(), "chain.jtag");
            File.Delete(file);
            using (TestApp app = TestApp.Connected())
            {
                Button enumerate = app.Find<Button>().Single(b => b.Text == "Enumerate");
                // The panel holding the JTAG buttons stays disabled until the protocol is JTAG.
                Assert.False(app.Ui(() => enumerate.Parent.Enabled));
                app.Ui(() => app.Doc.actSetProtocol(enumInterfaces.JTAG));
                Assert.True(app.Ui(() => enumerate.Parent.Enabled));

                // The third tab is made current before the buttons on it are clicked.
                app.Ui(() => app.Find<TabControl>().Single().SelectedIndex = 2);
                app.Ui(() => enumerate.PerformClick());
                JTAG_BUS bus = app.Find<JTAG_BUS>().Single();
                // The first id is the target chip's silicon id; enumeration also logs the count
                // and the ids.
                Assert.Equal(new[] { "0x2E310069", "0x4BA00477" }, bus.Ids);
                Assert.Contains("2 devices: 0x2E310069, 0x4BA00477", app.Log());
                Assert.Equal(0, app.Run(d => d.actProgram()));

                // The user checks the second device: programming then misses the target.
                ListView rows = app.Ui(() => (ListView)bus.Controls[0]);
                // Checking row 1 makes JTAG_BUS raise ActiveDeviceSelected, and the Document
                // accepts the choice, so ActiveDevice becomes 1 and acquiring then fails.
                app.Ui(() => rows.Items[1].Checked = true);
                Assert.Equal(1, bus.ActiveDevice);
                Assert.True(app.Run(d => d.actProgram()) < 0);
                Assert.Contains("not the target", app.Doc.GetLastError());

                // Save... opens a file dialog, which is found by its title and given the path.
                app.Click(app.Find<Button>().Single(b => b.Text == "Save...").PerformClick);
                app.AnswerFileDialog("Save JTAG chain", file);
                TestApp.WaitFor(() => app.Ui(() => File.Exists(file)), "the chain saved to " + file);
                // One ACTIVE line with the active index, then, for each device, its id, IR length
                // and DR length.
                Assert.Equal(new[] { "ACTIVE 1", "0x2E310069 4 1", "0x4BA00477 8 1" }, File.ReadAllLines(file));
            }
            using (TestApp app = new TestApp(true))
            {
                JTAG_BUS bus = app.Find<JTAG_BUS>().Single();
                // A new program starts with an empty chain.
                Assert.Empty(bus.Ids);
                app.Ui(() => app.Find<TabControl>().Single().SelectedIndex = 2);
                app.Click(app.Find<Button>().Single(b => b.Text == "Load...").PerformClick);
                app.AnswerFileDialog("Load JTAG chain", file);
                TestApp.WaitFor(() => app.Ui(() => bus.Ids.Length > 0), "the chain loaded from " + file);
                Assert.Equal(new[] { "0x2E310069", "0x4BA00477" }, bus.Ids);
                // Loading restores the active device and the IR lengths as well.
                Assert.Equal(1, bus.ActiveDevice);
                Assert.Equal(new ushort[] { 4, 8 }, bus.IrLengths);
            }
        }

        [Fact]
        public void AChainSetBeforeConnectingIsAppliedAndAMismatchIsAnError()
        {
            using (TestApp app = new TestApp())
            {
                // A chain set before the port is open is handed to the programmer on connect.
                Programmer.Open(TestApp.Port).SetJtagChain(0, new ushort[] { 4, 8 }, new ushort[] { 1, 1 });
                // The call succeeds with no port open and is applied when the port opens, so
                // programming over JTAG then misses the target.
                Assert.Equal(0, app.Ui(() => app.Doc.actJtagSetBusConfig(1, new ushort[] { 4, 8 }, new ushort[] { 1, 1 })));
                app.Ui(() => app.Doc.actSetActivePort(TestApp.Port));
                app.Ui(() => app.Doc.actSetProtocol(enumInterfaces.JTAG));
                app.Ui(() => app.Doc.actSetHexFile(TestApp.WriteHex()));
                Assert.True(app.Run(d => d.actProgram()) < 0);
                Assert.Contains("not the target", app.Doc.GetLastError());

                // Two IR lengths but only one DR length is refused and logged.
                Assert.True(app.Ui(() => app.Doc.actJtagSetBusConfig(0, new ushort[] { 4, 8 }, new ushort[] { 1 })) < 0);
                Assert.Contains("IR and DR need one length per device", app.Log());
                // The programmer's chain has other IR lengths.
                Assert.True(app.Ui(() => app.Doc.actJtagSetBusConfig(0, new ushort[] { 5, 8 }, new ushort[] { 1, 1 })) < 0);

                app.Ui(() => app.Doc.actSetProtocol(enumInterfaces.SWD));
                string[] ids = null;
                // With SWD as the protocol the programmer returns no chain, so enumeration fails.
                Assert.True(app.Ui(() => app.Doc.actJtagEnumerateDevices(out ids)) < 0);
            }
        }
    }
}
