/*
 * Enumerations for programming mode, status-bar states, on/off switches and supply source. Each is
 * exposed to COM except the status-bar set.
 */
using System.Runtime.InteropServices;

namespace PSoC_Programmer
{
    /// <summary>
    /// Unassigned members count on from the previous value, so XRES is 1 and PowerDetect is 2.
    /// </summary>
    [ComVisible(true)]
    public enum enumProgramMode { PowerCycle = 0, XRES, PowerDetect };

    [ComVisible(false)]
    public enum enumStatusBar
    {
        POWERED = 0,
        NOT_POWERED,
        POWER_DISABLED,
        CONNECTED,
        NOT_CONNECTED,
        PASS,
        FAIL,
        BUSY,
        STATUS_DISABLED
    };

    [ComVisible(true)]
    public enum enumSwitch { OFF = 0, ON };

    [ComVisible(true)]
    public enum enumVccSource { INT = 0, EXT };
}
