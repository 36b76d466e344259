// Stand-in for the programmer vendor's ProgrammerLibrary assembly, which can't be had: only the
// members this program calls. Settings are kept for real in Microsoft.Win32.Registry (Mono keeps
// it in files under ~/.mono/registry).
using System;
using Microsoft.Win32;

namespace ProgrammerLibrary
{
    /// <summary>What Read to HEX writes: every byte, or only the rows that are not blank.</summary>
    public enum HexReadType { FULL = 0, NON_BLANK };

    public enum LogRowType { INFORMATION = 0, ERROR, WARNING, LINK, SUCCESS, NOTE };

    public static class ProgrammerSettings
    {
        /// <summary>Registry key under HKEY_CURRENT_USER; tests point it at a key of their own.</summary>
        public static string KeyName = @"Software\PSoC_Programmer";

        public static bool GetValue(string name, out string value)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyName))
                value = (key == null) ? null : key.GetValue(name) as string;
            return value != null;
        }

        public static void SetValue(string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyName))
                key.SetValue(name, value ?? string.Empty);
        }

        public static bool GetPort(out string port)
        {
            return GetValue("Port", out port) && port.Length > 0;
        }

        public static void SetPort(string port)
        {
            SetValue("Port", port);
        }

        /// <summary>Read only: the value is set by hand in the registry, as a DWORD.</summary>
        public static bool GetEnableSoftReset(out int value)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyName))
            {
                object stored = (key == null) ? null : key.GetValue("EnableSoftReset");
                value = (stored is int) ? (int)stored : 0;
                return stored is int;
            }
        }
    }

    namespace MemDescriptors
    {
        /// <summary>One memory of the target: its name and address range.</summary>
        [Serializable]
        public class CyMemBase
        {
            public string Name;
            public uint StartAddress;
            public uint Size;

            public CyMemBase(string name, uint startAddress, uint size)
            {
                Name = name;
                StartAddress = startAddress;
                Size = size;
            }

            public override string ToString()
            {
                return string.Format("{0} (0x{1:X8} - 0x{2:X8})", Name, StartAddress, StartAddress + Size - 1);
            }
        }
    }
}
