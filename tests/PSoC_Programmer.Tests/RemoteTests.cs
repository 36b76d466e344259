/*
 * Drives the application through its remoting interface, as an outside client would. The channel
 * name is stored in the settings before RegisterRemoteTester, and the client reaches that same
 * name through an ipc URL. Each IRemoteTester call returns 0 on success or a negative code. The
 * test checks those results against the Document, the log text and the simulated programmer.
 */
using System;
using System.IO;
using PP_COM_Wrapper;
using ProgrammerLibrary;
using PSoC_Programmer;
using RemoteTester;
using Xunit;

namespace PSoC_Programmer.Tests
{
    public class RemoteTests
    {
        [Fact]
        public void ARemoteClientDrivesTheProgramOverIpc()
        {
            using (TestApp app = new TestApp())
            {
                // This is set before RegisterRemoteTester so the server listens on the name that
                // the URL below uses.
                ProgrammerSettings.SetValue("RemotingChannel", "PSoC_Programmer_Tests");
                Program.RegisterRemoteTester();
                IRemoteTester tester = (IRemoteTester)Activator.GetObject(typeof(IRemoteTester), "ipc://PSoC_Programmer_Tests/RemoteTester");

                string[] ports;
                Assert.Equal(0, tester.GetPortList(out ports));
                Assert.Contains(TestApp.Port, ports);
                // COM9 has no programmer, so opening it fails.
                Assert.True(tester.OpenPort("COM9") < 0);
                Assert.Equal(0, tester.OpenPort(TestApp.Port));
                Assert.Equal(string.Empty, tester.GetLastError());
                Assert.True(app.Doc.GetStatus(enumStatusBar.CONNECTED));
                // Connector 5 is refused with this code and never reaches the programmer.
                Assert.Equal(unchecked((int)0x80070057), tester.SetProtocolConnector(5));
                Assert.NotEqual(5, Programmer.Open(TestApp.Port).Connector);
                Assert.Equal(0, tester.SetHexFile(TestApp.WriteHex()));
                // Started while another operation runs, Program runs after it.
                app.Ui(() => app.Doc.actUpgradeFirmware());
                Assert.Equal(0, tester.ProgramAll());
                Assert.Contains("records written", tester.GridLogCopyAll());
                Assert.Equal(0, tester.Verify());
                Assert.Equal(0, tester.Checksum());

                string read = Path.Combine(Path.GetTempPath(), "remote-read.hex");
                Assert.Equal(0, tester.SetReadHexFile(read));
                Assert.Equal(0, tester.SetReadHexFileType(HexReadType.NON_BLANK));
                Assert.Equal(0, tester.ReadToHex());
                // The read file holds the 0x1000 range exactly as WriteHex wrote it.
                Assert.Contains(TestApp.Record(0x1000, 0, System.Linq.Enumerable.Range(0xA0, 16)), File.ReadAllLines(read));
                Assert.Equal(string.Empty, tester.GetLastError());
                Assert.Contains("Checksum", tester.GridLogCopyAll());
                Assert.Contains("0x0C88", tester.GridLogCopyAll());

                int major, minor, patch, build;
                tester.GetBuildNo(out major, out minor, out patch, out build);
                // The four build parts must make up the Document assembly's version.
                Assert.Equal(typeof(Document).Assembly.GetName().Version, new Version(major, minor, patch, build));

                // Exit saves the settings and closes the port.
                Assert.Equal(0, tester.SetProtocol(enumInterfaces.JTAG));
                Assert.Equal(0, tester.Exit());
                string protocol;
                Assert.True(ProgrammerSettings.GetValue("Protocol", out protocol));
                Assert.Equal("JTAG", protocol);
                // After Exit the programmer's power is off.
                Assert.False(Programmer.Open(TestApp.Port).Power);
            }
        }
    }
}
