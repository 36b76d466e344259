namespace PSoC_Programmer.Properties
{
    /// <summary>
    /// Strongly typed access to Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new System.Resources.ResourceManager("PSoC_Programmer.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap Plus { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Plus"); } }
        internal static System.Drawing.Bitmap Minus { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Minus"); } }
        internal static System.Drawing.Bitmap MoveUp { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("MoveUp"); } }
        internal static System.Drawing.Bitmap MoveDown { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("MoveDown"); } }
    }
}
