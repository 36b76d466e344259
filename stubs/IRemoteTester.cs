// Stand-in for the RemoteTester assembly's IRemoteTester, which can't be had: the interface the
// program's RemoteTester class serves over .NET remoting, with the members the example and the tests call.
using PP_COM_Wrapper;
using ProgrammerLibrary;

namespace RemoteTester
{
    public interface IRemoteTester
    {
        int GetPortList(out string[] ports);
        int OpenPort(string port);
        int SetHexFile(string hexFile);
        int SetProtocol(enumInterfaces protocol);
        int SetProtocolConnector(int connector);
        int ProgramAll();
        int Verify();
        int Checksum();
        int SetReadHexFile(string filePath);
        int SetReadHexFileType(HexReadType fileType);
        int ReadToHex();
        string GetLastError();
        string GridLogCopyAll();
        void GetBuildNo(out int Major, out int Minor, out int Patch, out int Build);
        int Exit();
    }
}
