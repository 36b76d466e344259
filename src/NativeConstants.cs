/*
 * Win32 constants for mouse activation: the WM_MOUSEACTIVATE message code and the MA_ values a
 * window returns for it.
 */
namespace PSoC_Programmer
{
    internal sealed class NativeConstants
    {
        /// <summary>
        /// Private, so no instance can be made; callers use only the constants.
        /// </summary>
        private NativeConstants()
        {

        }

        // from winuser.h
        internal const uint WM_MOUSEACTIVATE = 0x0021;
        internal const uint MA_ACTIVATE = 1;
        internal const uint MA_ACTIVATEANDEAT = 2;
        internal const uint MA_NOACTIVATE = 3;
        internal const uint MA_NOACTIVATEANDEAT = 4;
    }

}
