// Plays the COM client in-process (Mono has no COM; a COM client would create the ProgId
// "PSoC_Programmer.GenProg"): creates the program's IGenProg class, advises a sink that prints each
// status, and drives a programming session with the HEX file given on the command line.
using System;
using System.IO;
using System.Threading;
using PSoC_Programmer;

class StatusSink : IProgrammerEvents
{
    public void OnStatusUpdate(int code, string param)
    {
        Console.WriteLine("    status {0}: {1}", code, param);
    }
}

static class ComClient
{
    static void Print(string call, int hr)
    {
        Console.WriteLine("{0}: 0x{1:X8}", call, hr);
    }

    static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.WriteLine("usage: ComClient.exe HEXFILE [PORT]");
            return 2;
        }
        string port = args.Length > 1 ? args[1] : "SimProg/1A2B3C4D";
        IGenProg programmer = new GenProg();
        programmer.Advise(new StatusSink());
        Print("AutoSetPortName(" + port + ")", programmer.AutoSetPortName(port));
        Print("SetHexFilePath(" + args[0] + ")", programmer.SetHexFilePath(Path.GetFullPath(args[0])));
        Print("SetProtocol(SWD)", programmer.SetProtocol(CyTransferMode.SWD));
        Print("SetPower(INT, VTARG_3_3)", programmer.SetPower(enumVccSource.INT, CyVTargVoltage.VTARG_3_3));
        Print("SetClockSpeed(FREQ_01_6)", programmer.SetClockSpeed(CyJtagClock.FREQ_01_6));
        Print("AutoProgram", programmer.AutoProgram());
        Print("AutoVerify", programmer.AutoVerify());
        Console.WriteLine("AutoGetCheckSum: 0x{0:X4}", (ushort)programmer.AutoGetCheckSum());
        string error;
        programmer.GetLastError(out error);
        Console.WriteLine("GetLastError: '{0}'", error);
        Print("StartProgram(" + port + ")", programmer.StartProgram(port));
        Print("AutoShowGUI", programmer.AutoShowGUI());
        Thread.Sleep(3000);
        Print("AutoHideGUI", programmer.AutoHideGUI());
        programmer.UnAdvise();
        Print("StopPP", programmer.StopPP());
        return 0;
    }
}
