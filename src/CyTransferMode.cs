using System.Runtime.InteropServices;

namespace PSoC_Programmer
{
    /// <summary>Programmer device operation mode</summary>
    [ComVisible(true)]
    public enum CyTransferMode : int
    {
        JTAG = 0, // Programming through JTAG interface 
        SWD = 1, // Programming through Serial Wire Dubug interface 
        SWD_SWV = 2,
        I2C = 3,
        ISSP = 4,
        IDLE = 5
    }
}
