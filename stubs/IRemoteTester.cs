// Stand-in for the RemoteTester assembly's IRemoteTester, which can't be had: the interface the
// program's RemoteTester class serves over .NET remoting, with the members the example calls.
using ProgrammerLibrary;

namespace RemoteTester
{
    public interface IRemoteTester
    {
        int GetPortList(out string[] ports);
        int OpenPort(string port);
        int SetHexFile(string hexFile);
        int ProgramAll();
        int Verify();
        int Checksum();
        int SetReadHexFile(string filePath);
        int SetReadHexFileType(HexReadType fileType);
        int ReadToHex();
        string GetLastError();
        string GridLogCopyAll();
        void GetBuildNo(out int Major, out int Minor, out int Patch, out int Build);
    }
}
