using System.Runtime.InteropServices;

namespace PSoC_Programmer
{
    /// <summary>
    /// The values are device codes, not frequencies, and their order does not follow speed. Compare
    /// by member, never by number.
    /// </summary>
    [ComVisible(true)]
    public enum CyJtagClock : int
    {
        /// <summary>48 MHz clock</summary>
        FREQ_48_0 = 0, /* Divider is 1 */

        /// <summary>24 MHz clock</summary>
        FREQ_24_0 = 4, /* Divider is 2 */

        /// <summary>16 MHz clock</summary>
        FREQ_16_0 = 16, /* Divider is 3 */

        /// <summary>12 MHz clock</summary>
        FREQ_12_0 = 132, /* Divider is 4 */

        /// <summary>8 MHz clock</summary>
        FREQ_08_0 = 144, /* Divider is 6 */

        /// <summary>6 MHz clock</summary>
        FREQ_06_0 = 96, /* Divider is 8 */

        /// <summary>3.2 MHz clock</summary>
        FREQ_03_2 = 24, /* Divider is 15 */

        /// <summary>4MHz clock</summary>
        FREQ_03_0 = 224, /* Divider is 12 */

        /// <summary>1.6 MHz clock</summary>
        FREQ_01_6 = 152, /* Divider is 30 */

        /// <summary>1.5 MHz clock</summary>
        FREQ_01_5 = 192, /* Divider is 32 */

        /// <summary>Clock for extended reset tasks</summary>
        FREQ_RESET = 252 /* Low speed clock for dead hanged devices. Low clock rate can help Programmer avoid bus fail. This clock rate is used when clock rate needs to restore PP500.  */
    };
}
