using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Windows.Forms;
using ProgrammerLibrary;

namespace PSoC_Programmer
{
    static class Program
    {
        /// <summary>
        /// The main form; RemoteTester reads it.
        /// </summary>
        public static FormMain frmMain;

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            frmMain = new FormMain();
            RegisterRemoteTester();
            Application.Run(frmMain);
        }

        /// <summary>
        /// Serves RemoteTester to other processes of this machine over an IPC channel, named by the
        /// "RemotingChannel" setting (default "PSoC_Programmer"): ipc://NAME/RemoteTester.
        /// </summary>
        public static void RegisterRemoteTester()
        {
            string channel;
            if (!ProgrammerSettings.GetValue("RemotingChannel", out channel))
                channel = "PSoC_Programmer";
            ChannelServices.RegisterChannel(new IpcChannel(channel), false);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(RemoteTester), "RemoteTester", WellKnownObjectMode.Singleton);
        }
    }
}
