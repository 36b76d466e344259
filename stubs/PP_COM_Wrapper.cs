// Stand-in for the programmer hardware and its COM wrapper (PP_COM_Wrapper), which can't be had:
// a simulated port list (setting "SimulatedPorts", comma separated), a small table of families
// and devices, and behind each port a programmer whose target chip keeps its memories in byte
// arrays. Only the members the Document calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ProgrammerLibrary;
using ProgrammerLibrary.MemDescriptors;

namespace PP_COM_Wrapper
{
    public enum enumInterfaces { JTAG = 0, SWD, ISSP, I2C };

    public enum enumFrequencies { FREQ_48_0 = 0, FREQ_24_0, FREQ_16_0, FREQ_12_0, FREQ_08_0, FREQ_06_0, FREQ_03_2, FREQ_03_0, FREQ_01_6, FREQ_01_5, FREQ_RESET };

    public enum enumVoltages { VOLT_50V = 0, VOLT_33V, VOLT_25V, VOLT_18V };

    public class Programmer
    {
        public const string LatestFirmware = "2.20";
        public const uint EepromAddress = 0x00F00000;
        public const int BlockSize = 256;
        public const int BankSize = 0x10000;

        // family, device, protocols, flash size in KB, silicon id
        private static readonly object[][] Devices =
        {
            new object[] { "8-bit M8C", "M8C-16K", new[] { enumInterfaces.ISSP, enumInterfaces.I2C }, 16, 0x0E110069u },
            new object[] { "8-bit M8C", "M8C-32K", new[] { enumInterfaces.ISSP, enumInterfaces.I2C }, 32, 0x0E120069u },
            new object[] { "8051", "8051-64K", new[] { enumInterfaces.JTAG, enumInterfaces.SWD }, 64, 0x1E210069u },
            new object[] { "8051", "8051-256K", new[] { enumInterfaces.JTAG, enumInterfaces.SWD }, 256, 0x1E220069u },
            new object[] { "ARM Cortex-M3", "M3-128K", new[] { enumInterfaces.JTAG, enumInterfaces.SWD }, 128, 0x2E310069u },
            new object[] { "ARM Cortex-M3", "M3-256K", new[] { enumInterfaces.JTAG, enumInterfaces.SWD }, 256, 0x2E320069u },
            new object[] { "ARM Cortex-M0", "M0-32K", new[] { enumInterfaces.SWD }, 32, 0x0411A1A1u },
            new object[] { "ARM Cortex-M0", "M0-128K", new[] { enumInterfaces.SWD }, 128, 0x0412A1A1u },
        };

        private static readonly Dictionary<string, Programmer> Opened = new Dictionary<string, Programmer>();

        public readonly string PortName;
        public readonly bool CanSupplyPower;
        public string FirmwareVersion = "2.10";
        public enumInterfaces Protocol = enumInterfaces.SWD;
        public enumFrequencies Clock = enumFrequencies.FREQ_03_2;
        public enumVoltages Voltage = enumVoltages.VOLT_33V;
        public int Connector;
        public bool Power;
        public bool Locked;
        public bool Running;

        private readonly enumInterfaces[] protocols;
        private readonly object[] chip;
        private readonly byte[] flash;
        private readonly byte[] eeprom = new byte[2048];
        private readonly string[] jtagIds;
        private readonly ushort[] jtagIr = { 4, 8 };
        private int jtagActive;

        private Programmer(string port)
        {
            PortName = port;
            // A "SimKit" port has no power supply and speaks SWD and I2C only; the others do it all.
            bool kit = port.StartsWith("SimKit");
            CanSupplyPower = !kit;
            protocols = kit ? new[] { enumInterfaces.SWD, enumInterfaces.I2C } : (enumInterfaces[])Enum.GetValues(typeof(enumInterfaces));
            chip = Devices.First(d => (string)d[1] == (kit ? "M0-32K" : "M3-128K"));
            flash = new byte[(int)chip[3] * 1024];
            jtagIds = new[] { string.Format("0x{0:X8}", chip[4]), "0x4BA00477" };
        }

        public static string[] GetPorts()
        {
            string ports;
            if (!ProgrammerSettings.GetValue("SimulatedPorts", out ports))
                ports = "SimProg/1A2B3C4D,SimKit/0E1F2A3B";
            return ports.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>Null for a port that is not in the list. The same port gives the same hardware again.</summary>
        public static Programmer Open(string port)
        {
            if (!GetPorts().Contains(port))
                return null;
            lock (Opened)
            {
                if (!Opened.ContainsKey(port))
                    Opened[port] = new Programmer(port);
                return Opened[port];
            }
        }

        public void Close()
        {
            Power = false;
        }

        public static string[] GetFamilies(enumInterfaces protocol)
        {
            return Devices.Where(d => ((enumInterfaces[])d[2]).Contains(protocol)).Select(d => (string)d[0]).Distinct().ToArray();
        }

        public static string[] GetDevices(string family)
        {
            return Devices.Where(d => (string)d[0] == family).Select(d => (string)d[1]).ToArray();
        }

        public static byte[] GetSiliconId(string device)
        {
            object[] d = Devices.FirstOrDefault(x => (string)x[1] == device);
            return d == null ? null : BitConverter.GetBytes((uint)d[4]).Reverse().ToArray();
        }

        public bool SupportsProtocol(enumInterfaces protocol)
        {
            return protocols.Contains(protocol);
        }

        public void GetSocketChip(out string family, out string device, out int flashSize)
        {
            family = (string)chip[0];
            device = (string)chip[1];
            flashSize = flash.Length;
        }

        public byte[] GetTargetSiliconId()
        {
            return GetSiliconId((string)chip[1]);
        }

        public bool SetPower(bool state)
        {
            if (!CanSupplyPower)
                return false;
            Power = state;
            return true;
        }

        /// <summary>The target's supply in mV: the programmer's own, or an external 3.3 V.</summary>
        public int GetVoltage()
        {
            if (!CanSupplyPower)
                return 3300;
            return Power ? new[] { 5000, 3300, 2500, 1800 }[(int)Voltage] : 0;
        }

        public string UpgradeFirmware()
        {
            Thread.Sleep(200);
            FirmwareVersion = LatestFirmware;
            return FirmwareVersion;
        }

        /// <summary>The memories of a device: its flash, then the EEPROM.</summary>
        public static List<CyMemBase> GetMemories(string device)
        {
            List<CyMemBase> memories = new List<CyMemBase> { new CyMemBase("EEPROM", EepromAddress, 2048) };
            object[] d = Devices.FirstOrDefault(x => (string)x[1] == device);
            if (d != null)
                memories.Insert(0, new CyMemBase("Flash", 0, (uint)((int)d[3] * 1024)));
            return memories;
        }

        public List<CyMemBase> GetMemories()
        {
            return GetMemories((string)chip[1]);
        }

        /// <summary>Null when the target can be acquired, else why not.</summary>
        public string Acquire(string mode)
        {
            if (!SupportsProtocol(Protocol) || !((enumInterfaces[])chip[2]).Contains(Protocol))
                return "Protocol " + Protocol + " is not supported by the programmer or the target";
            if (Protocol == enumInterfaces.JTAG && jtagIds[jtagActive] != jtagIds[0])
                return "The active JTAG device is not the target";
            // Power Detect waits for a supply that is on already; the other modes power the target.
            if (mode == "PowerDetect" && CanSupplyPower && !Power)
                return "No power detected on the target";
            Power = CanSupplyPower;
            Running = false;
            return null;
        }

        public void Reset()
        {
            Running = true;
        }

        private byte[] Memory(uint address, int count, out int offset)
        {
            offset = (int)(address - EepromAddress);
            if (address >= EepromAddress && offset + count <= eeprom.Length)
                return eeprom;
            offset = (int)address;
            return (address < flash.Length && address + count <= flash.Length) ? flash : null;
        }

        public bool Write(uint address, byte[] data)
        {
            int offset;
            byte[] memory = Memory(address, data.Length, out offset);
            if (memory == null || (Locked && memory == flash))
                return false;
            Thread.Sleep(1);
            Array.Copy(data, 0, memory, offset, data.Length);
            return true;
        }

        /// <summary>Null when the range is not in a memory or the flash is locked.</summary>
        public byte[] Read(uint address, int count)
        {
            int offset;
            byte[] memory = Memory(address, count, out offset);
            if (memory == null || (Locked && memory == flash))
                return null;
            byte[] data = new byte[count];
            Array.Copy(memory, offset, data, 0, count);
            return data;
        }

        public void EraseAll()
        {
            Thread.Sleep(50);
            Array.Clear(flash, 0, flash.Length);
            Locked = false;
        }

        public bool EraseBlock(int bank, int block)
        {
            int offset = bank * BankSize + block * BlockSize;
            if (bank < 0 || block < 0 || block * BlockSize >= BankSize || offset >= flash.Length || Locked)
                return false;
            Array.Clear(flash, offset, BlockSize);
            return true;
        }

        public void ClearEeprom()
        {
            Array.Clear(eeprom, 0, eeprom.Length);
        }

        public void Lock()
        {
            Locked = true;
        }

        public string[] JtagEnumerate(out ushort[] ir)
        {
            ir = jtagIr;
            return Protocol == enumInterfaces.JTAG ? jtagIds : null;
        }

        /// <summary>The chain must have as many devices, with the same IR lengths, as the simulated one.</summary>
        public bool SetJtagChain(int activeDevice, ushort[] ir, ushort[] dr)
        {
            if (!ir.SequenceEqual(jtagIr))
                return false;
            jtagActive = activeDevice;
            return true;
        }
    }
}
