/*
 * Drives GenProg through IGenProg the way an outside COM client would, while the program's form
 * stays hidden. The test class registers itself through Advise as the IProgrammerEvents sink, so
 * status updates collect in statuses. Results are checked against the Programmer that
 * Programmer.Open returns, which is the same instance for a port each time. Create starts each
 * test from fresh settings and takes the private frmMain out of GenProg by reflection, so that
 * visibility and disposal can be checked. Other tests cover a start that fails on a bad stored
 * setting, and the mapping of the COM enums onto the programmer's own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using PP_COM_Wrapper;
using ProgrammerLibrary;
using PSoC_Programmer;
using Xunit;

namespace PSoC_Programmer.Tests
{
    public class ComTests : IProgrammerEvents
    {
        /// <summary>
        /// Each status update is stored as its code and text joined by a space, under a lock on the
        /// list both where the callback adds and where the test reads.
        /// </summary>
        private readonly List<string> statuses = new List<string>();

        void IProgrammerEvents.OnStatusUpdate(int code, string param)
        {
            lock (statuses)
                statuses.Add(code + " " + param);
        }

        private static GenProg Create(out Form form)
        {
            TestApp.FreshSettings();
            GenProg genProg = new GenProg();
            // frmMain is private, so it is fetched by reflection; the tests only watch its Visible
            // and IsDisposed.
            form = (Form)typeof(GenProg).GetField("frmMain", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(genProg);
            return genProg;
        }

        private static bool Visible(Form form)
        {
            // Visible is read through Invoke, so it is read on the form's own thread.
            return (bool)form.Invoke(new Func<bool>(() => form.Visible));
        }

        [Fact]
        public void AComClientDrivesTheHiddenProgram()
        {
            Form form;
            IGenProg programmer = Create(out form);
            // The wait gives a form that showed itself on start time to do so, so the next assert
            // means it stays hidden.
            Thread.Sleep(500);
            Assert.False(Visible(form));
            programmer.Advise(this);

            string error;
            // An unknown port fails with a negative code, yet GetLastError still returns 0 and
            // hands over the message; with no port open, acquiring fails too.
            Assert.True(programmer.AutoSetPortName("COM9") < 0);
            Assert.Equal(0, programmer.GetLastError(out error));
            Assert.Equal("No programmer at this port", error);
            Assert.True(programmer.AutoAcquire((short)enumProgramMode.XRES) < 0);
            // A good port clears the last error to the empty string.
            Assert.Equal(0, programmer.AutoSetPortName(TestApp.Port));
            programmer.GetLastError(out error);
            Assert.Equal(string.Empty, error);
            Assert.Equal(0, programmer.SetHexFilePath(TestApp.WriteHex()));
            // Internal supply at 2.5 V switches the programmer's power on, which PowerDetect
            // acquisition needs; without power, Acquire answers that no power was detected.
            Assert.Equal(0, programmer.SetPower(enumVccSource.INT, CyVTargVoltage.VTARG_2_5));
            Assert.Equal(0, programmer.AutoAcquire((short)enumProgramMode.PowerDetect));
            Assert.Equal(0, programmer.SetVerification(enumSwitch.ON));

            enumVccSource source;
            CyVTargVoltage voltage;
            enumProgramMode mode;
            programmer.GetPower(out source, out voltage);
            programmer.GetProgramMode(out mode);
            Assert.Equal(new object[] { enumVccSource.INT, CyVTargVoltage.VTARG_2_5, enumProgramMode.PowerDetect }, new object[] { source, voltage, mode });
            // Programmer.Open gives back the instance GenProg opened, so its Power shows what the
            // program did.
            Assert.True(Programmer.Open(TestApp.Port).Power);

            Assert.Equal(0, programmer.AutoProgram());
            // With verification on, programming reports a verified step at INFORMATION level,
            // which is stored as code 0 followed by the text.
            lock (statuses)
                Assert.Contains((int)LogRowType.INFORMATION + " Program: Verified", statuses);
            Assert.Equal(0, programmer.AutoVerify());
            // 0x0C88 is 3208, the same total the custom checksum tests get from 528 + 2680 over
            // the two ranges of the written HEX file.
            Assert.Equal(0x0C88, programmer.AutoGetCheckSum());
            Assert.Equal(0, programmer.AutoRun());
            Assert.True(Programmer.Open(TestApp.Port).Running);
            // StartProgram reports SUCCESS as its own status code, and afterwards the test expects
            // IsBusy to answer 1.
            Assert.Equal(0, programmer.StartProgram(TestApp.Port));
            lock (statuses)
                Assert.Contains((int)LogRowType.SUCCESS + " Program: Succeeded", statuses);
            Assert.Equal(1, programmer.IsBusy());

            Assert.Equal(0, programmer.AutoShowGUI());
            Assert.True(Visible(form));
            Assert.Equal(0, programmer.AutoHideGUI());
            Assert.False(Visible(form));

            // The program closes itself when its client process ends.
            Process client = Process.Start("sleep", "1");
            // sleep 1 ends after a second; the loop then waits up to 100 times 100 ms, ten
            // seconds, for the form to be disposed.
            Assert.Equal(0, programmer._StartSelfTerminator(client.Id));
            for (int i = 0; i < 100 && !form.IsDisposed; i++)
                Thread.Sleep(100);
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void AFailedStartFailsTheCreationAndKeepsTheSettings()
        {
            // The stored port is good, but Verification holds a value the start cannot use.
            TestApp.FreshSettings();
            ProgrammerSettings.SetPort(TestApp.Port);
            ProgrammerSettings.SetValue("Verification", "maybe");
            // The start shows a modal Error! message; this task waits for it and closes it on its
            // own thread, so the constructor can go on and throw.
            Task.Run(delegate
            {
                Form error = null;
                TestApp.WaitFor(() => (error = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Error!")) != null, "the error message");
                error.Invoke(new MethodInvoker(error.Close));
            });
            Assert.Throws<InvalidOperationException>(() => new GenProg());
            string port;
            // The failed start must not overwrite the stored port.
            Assert.True(ProgrammerSettings.GetPort(out port));
            Assert.Equal(TestApp.Port, port);
        }

        [Fact]
        public void TheComEnumsMapByMember()
        {
            Form form;
            IGenProg programmer = Create(out form);
            Assert.Equal(0, programmer.AutoSetPortName(TestApp.Port));
            // Each CyJtagClock member must land on the Clock member of the same name and read back
            // unchanged, so the mapping goes by member name, not by numeric value.
            foreach (CyJtagClock clock in Enum.GetValues(typeof(CyJtagClock)))
            {
                CyJtagClock read;
                Assert.Equal(0, programmer.SetClockSpeed(clock));
                Assert.Equal(clock.ToString(), Programmer.Open(TestApp.Port).Clock.ToString());
                programmer.GetClockSpeed(out read);
                Assert.Equal(clock, read);
            }
            // A value cast from 3 is refused with a negative code.
            Assert.True(programmer.SetClockSpeed((CyJtagClock)3) < 0);

            foreach (CyTransferMode protocol in Enum.GetValues(typeof(CyTransferMode)))
            {
                CyTransferMode read;
                // Every CyTransferMode except SWD_SWV and IDLE is accepted; the read back is only
                // checked for the accepted ones.
                bool fSupported = protocol != CyTransferMode.SWD_SWV && protocol != CyTransferMode.IDLE;
                Assert.Equal(fSupported, programmer.SetProtocol(protocol) == 0);
                programmer.GetProtocol(out read);
                if (fSupported)
                    Assert.Equal(protocol, read);
            }

            // VTARG_5_0 lands on VOLT_50V.
            Assert.Equal(0, programmer.AutoSetVoltage((short)CyVTargVoltage.VTARG_5_0));
            Assert.Equal(enumVoltages.VOLT_50V, Programmer.Open(TestApp.Port).Voltage);
            // An external supply switches the programmer's own power off but still stores the
            // chosen 1.8 V.
            Assert.Equal(0, programmer.SetPower(enumVccSource.EXT, CyVTargVoltage.VTARG_1_8));
            Assert.False(Programmer.Open(TestApp.Port).Power);
            Assert.Equal(enumVoltages.VOLT_18V, Programmer.Open(TestApp.Port).Voltage);
            // VTARG_OFF with the internal source is accepted and read back as VTARG_OFF.
            Assert.Equal(0, programmer.SetPower(enumVccSource.INT, CyVTargVoltage.VTARG_OFF));
            enumVccSource source;
            CyVTargVoltage voltage;
            programmer.GetPower(out source, out voltage);
            Assert.Equal(CyVTargVoltage.VTARG_OFF, voltage);

            // StopPP has disposed the form by the time it returns.
            Assert.Equal(0, programmer.StopPP());
            Assert.True(form.IsDisposed);
        }
    }
}
