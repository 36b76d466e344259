/*
 * Checks the main form's first start and what a second start with kept settings restores. It also
 * covers connecting ports, family and device choices kept per protocol, and a programmer without a
 * power supply. Each test builds a TestApp and works on the form through Ui or the Document's act
 * methods. It then reads state from controls, from Document getters or from the programmer opened
 * directly.
 */
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using ProgrammerLibrary;
using PP_COM_Wrapper;
using PSoC_Programmer;
using Xunit;

namespace PSoC_Programmer.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheListsAndStatusAndCloseSavesTheSettings()
        {
            using (TestApp app = new TestApp())
            {
                // The port list is the combo box that holds Port; it also lists the SimKit
                // programmer.
                ComboBox ports = app.Find<ComboBox>().First(c => c.Items.Contains(TestApp.Port));
                Assert.Contains("SimKit/0E1F2A3B", ports.Items.Cast<string>());
                Assert.Contains(app.Find<ComboBox>(), c => c.Items.Contains("ARM Cortex-M3"));
                Assert.Contains(app.Find<ComboBox>(), c => c.Items.Contains("8051-64K"));
                Assert.True(app.Doc.GetStatus(enumStatusBar.NOT_CONNECTED));
                Assert.True(app.Doc.GetStatus(enumStatusBar.NOT_POWERED));
                Assert.False(app.Doc.GetStatus(enumStatusBar.POWER_DISABLED));
                // Before any connection, the status bar shows not connected and not powered, with
                // status disabled but power not disabled.
                Assert.True(app.Doc.GetStatus(enumStatusBar.STATUS_DISABLED));

                Assert.Equal(0, app.Ui(() => app.Doc.actSetActivePort(TestApp.Port)));
                app.Ui(() => app.Doc.actSetVerificationOption(true));
                // The acquire mode Power appears as the checked Power Cycle choice after the
                // restart.
                app.Ui(() => app.Doc.actSetAcquireMode("Power"));
                // Soft Reset stays hidden until the EnableSoftReset setting is on.
                Assert.False(app.Find<RadioButton>().First(r => r.Text == "Soft Reset").Visible);
            }
            // Writes into this test's settings key, which the second start below keeps instead of
            // making a new one.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ProgrammerSettings.KeyName))
                key.SetValue("EnableSoftReset", 1, RegistryValueKind.DWord);
            using (TestApp app = new TestApp(true))
            {
                Assert.True(app.Find<RadioButton>().First(r => r.Text == "Soft Reset").Visible);
                // The kept port is opened again at start.
                Assert.True(app.Doc.IsPortOpened());
                Assert.Equal(TestApp.Port, app.Doc.GetPortName());
                Assert.True(app.Doc.GetVerificationOption());
                Assert.True(app.Find<CheckBox>().First(c => c.Text == "Verification").Checked);
                Assert.True(app.Find<RadioButton>().First(c => c.Text == "Power Cycle").Checked);
            }
        }

        [Fact]
        public void PortConnectsAndDisconnectsAndAnUnknownPortFails()
        {
            using (TestApp app = new TestApp())
            {
                ComboBox ports = app.Find<ComboBox>().First(c => c.Items.Contains(TestApp.Port));
                // Choosing the port in the combo box connects to it.
                app.Ui(() => ports.SelectedItem = TestApp.Port);
                Assert.True(app.Doc.GetStatus(enumStatusBar.CONNECTED));
                string version;
                Assert.Equal(0, app.Doc.GetFirmwareVersion(out version));
                Assert.Contains("Connected, firmware " + version, app.Log());

                app.Ui(() => app.Doc.actDisconnectPort());
                Assert.True(app.Doc.GetStatus(enumStatusBar.NOT_CONNECTED));
                Assert.Contains("Disconnected", app.Log());

                // An unknown port fails, stays closed and is logged.
                Assert.True(app.Ui(() => app.Doc.actSetActivePort("COM99")) < 0);
                Assert.False(app.Doc.IsPortOpened());
                Assert.Contains("No programmer at this port", app.Log());
            }
        }

        [Fact]
        public void ChoicesAreKeptPerProtocolAndReachTheProgrammer()
        {
            using (TestApp app = new TestApp())
            {
                // With auto detection off, the device chosen by hand is kept instead of the
                // detected one.
                app.Ui(() => app.Doc.actSetAutoChipDetectionOption(false));
                app.Ui(() => app.Doc.actSetActivePort(TestApp.Port));
                app.Ui(() => app.Doc.actSetProtocol(enumInterfaces.JTAG));
                app.Ui(() => app.Doc.actSetActiveFamily("ARM Cortex-M3"));
                app.Ui(() => app.Doc.actSetActiveDevice("M3-256K"));
                // Switching to ISSP shows that protocol's own family. Returning to JTAG restores
                // the family and device chosen for it.
                app.Ui(() => app.Doc.actSetProtocol(enumInterfaces.ISSP));
                Assert.Equal("8-bit M8C", app.Doc.GetFamilyName());
                app.Ui(() => app.Doc.actSetProtocol(enumInterfaces.JTAG));
                Assert.Equal("M3-256K", app.Doc.GetDeviceName());
                Assert.Equal("ARM Cortex-M3", app.Doc.GetFamilyJTAG());

                app.Ui(() => app.Doc.actSetClockSpeed(enumFrequencies.FREQ_01_5));
                app.Ui(() => app.Doc.actSetVoltageSource(enumVoltages.VOLT_18V));
                // Opens the programmer directly to see the settings the Document sent it.
                Programmer programmer = Programmer.Open(TestApp.Port);
                Assert.Equal(enumInterfaces.JTAG, programmer.Protocol);
                Assert.Equal(enumFrequencies.FREQ_01_5, programmer.Clock);
                Assert.Equal(enumVoltages.VOLT_18V, programmer.Voltage);

                // A family the protocol does not offer is refused.
                app.Ui(() => app.Doc.actSetActiveFamily("8-bit M8C"));
                Assert.Equal("ARM Cortex-M3", app.Doc.GetFamilyName());

                // With detection on, the device becomes the one the connected chip reports.
                app.Ui(() => app.Doc.actSetAutoChipDetectionOption(true));
                Assert.Equal("M3-128K", app.Doc.GetDeviceName());
            }
        }

        [Fact]
        public void AProgrammerWithoutPowerSupplyDisablesPower()
        {
            using (TestApp app = new TestApp())
            {
                // The SimKit programmer has no power supply. So power is disabled, no voltage can
                // be applied, toggling fails and JTAG cannot be chosen.
                app.Ui(() => app.Doc.actSetActivePort("SimKit/0E1F2A3B"));
                Assert.True(app.Doc.GetStatus(enumStatusBar.POWER_DISABLED));
                Assert.False(app.Doc.actCanApplyVoltageSource(enumVoltages.VOLT_50V));
                Assert.True(app.Ui(() => app.Doc.actTogglePower()) < 0);
                Assert.False(app.Find<RadioButton>().First(r => r.Text == "JTAG").Enabled);
            }
        }
    }
}
