/*
 * COM-visible set of target supply voltages, each carrying a fixed integer code.
 */
using System.Runtime.InteropServices;

namespace PSoC_Programmer
{
    [ComVisible(true)]
    public enum CyVTargVoltage : int
    {
        VTARG_OFF = 0, /* Voltage target signal off */
        VTARG_1_8 = 14,
        VTARG_2_5 = 13,
        VTARG_3_3 = 11,
        VTARG_5_0 = 7
    } ;
}
