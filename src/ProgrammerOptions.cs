/*
 * Groups programming option flags in a value type, so each copy is independent. Every field is a
 * bool that defaults to false.
 */
using System.Net.NetworkInformation;
using Microsoft.Win32;

namespace PSoC_Programmer
{
    internal struct ProgrammerOptions
    {
        public bool fAutoUpdate;
        public bool fPopup;
        public bool fAutoReset;
        public bool fPartialProgram;
        public bool fClearEEPROM;
        public bool fChipLock;
        public bool fPopupChipLock;
        public bool fEraseFlash;
    }
}
