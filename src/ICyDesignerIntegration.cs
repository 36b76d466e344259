using System.Runtime.InteropServices;

namespace PSoC_Programmer
{
    //This is to integrate PSoC Programmer with PSoC Designer.
    //PSoC-Deisgner can create objects of this class to interact with PSoC Programmer
    [ComVisible(false)]
    public interface ICyDesignerIntegration
    {
        void Cy_SetEventHandler(IProgrammerEvents eventHandler);
        void Cy_SetMp3Handle(long mp3Handle);
        /// <summary>
        /// ir and dr give one entry per device in the chain, and selectedDevice indexes into them.
        /// </summary>
        void Cy_SetJtagChainConfig(int selectedDevice, ushort[] ir, ushort[] dr);
        int Cy_InitPSoC3();
        void Cy_PSoC3_Program();
    }
}
