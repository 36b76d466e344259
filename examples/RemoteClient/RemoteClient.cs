// Plays the remote test tool: while the program runs, reaches its RemoteTester over .NET remoting
// (an IPC channel of this machine) and drives it with the HEX file given on the command line.
using System;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using ProgrammerLibrary;
using RemoteTester;

static class RemoteClient
{
    static int Main(string[] args)
    {
        // With no HEX file argument it prints the usage and exits with code 2; the port and
        // channel arguments are optional.
        if (args.Length < 1)
        {
            Console.WriteLine("usage: RemoteClient.exe HEXFILE [PORT] [CHANNEL]");
            return 2;
        }
        string channel = args.Length > 2 ? args[2] : "PSoC_Programmer";
        // A client IPC channel must be registered before Activator.GetObject can hand back a
        // working proxy; false turns channel security off. The channel name in the URL must match
        // the one the running program listens on.
        ChannelServices.RegisterChannel(new IpcClientChannel(), false);
        IRemoteTester tester = (IRemoteTester)Activator.GetObject(typeof(IRemoteTester), "ipc://" + channel + "/RemoteTester");

        string[] ports;
        Console.WriteLine("GetPortList: {0} [{1}]", tester.GetPortList(out ports), string.Join(", ", ports));
        // Without a PORT argument the first listed port is used; an empty list makes ports[0]
        // throw IndexOutOfRangeException.
        string port = args.Length > 1 ? args[1] : ports[0];
        Console.WriteLine("OpenPort({0}): {1}", port, tester.OpenPort(port));
        Console.WriteLine("SetHexFile({0}): {1}", args[0], tester.SetHexFile(Path.GetFullPath(args[0])));
        Console.WriteLine("ProgramAll: {0}", tester.ProgramAll());
        Console.WriteLine("Verify: {0}", tester.Verify());
        Console.WriteLine("Checksum: {0}", tester.Checksum());
        // The read-back file sits beside the HEX file with its extension replaced, e.g. app.hex
        // gives app.read.hex. Its path and type are both set before ReadToHex runs.
        string read = Path.GetFullPath(Path.ChangeExtension(args[0], ".read.hex"));
        Console.WriteLine("SetReadHexFile({0}): {1}", read, tester.SetReadHexFile(read));
        Console.WriteLine("SetReadHexFileType(NON_BLANK): {0}", tester.SetReadHexFileType(HexReadType.NON_BLANK));
        Console.WriteLine("ReadToHex: {0}", tester.ReadToHex());
        Console.WriteLine("GetLastError: '{0}'", tester.GetLastError());
        Console.WriteLine("GridLogCopyAll:\n{0}", tester.GridLogCopyAll());
        int major, minor, patch, build;
        tester.GetBuildNo(out major, out minor, out patch, out build);
        Console.WriteLine("GetBuildNo: {0}.{1}.{2}.{3}", major, minor, patch, build);
        return 0;
    }
}
