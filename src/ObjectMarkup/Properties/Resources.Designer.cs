namespace ObjectMarkup.Properties
{
    /// <summary>
    /// Strongly typed access to Resources.resx: the frame-button images and the inside-polygon cursor.
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("ObjectMarkup.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static byte[] Cursor_AddInidePolygon => (byte[])ResourceManager.GetObject("Cursor_AddInidePolygon");

        internal static System.Drawing.Bitmap next => (System.Drawing.Bitmap)ResourceManager.GetObject("next");

        internal static System.Drawing.Bitmap next20 => (System.Drawing.Bitmap)ResourceManager.GetObject("next20");

        internal static System.Drawing.Bitmap next20_s => (System.Drawing.Bitmap)ResourceManager.GetObject("next20_s");

        internal static System.Drawing.Bitmap next20_ss => (System.Drawing.Bitmap)ResourceManager.GetObject("next20_ss");

        internal static System.Drawing.Bitmap next5 => (System.Drawing.Bitmap)ResourceManager.GetObject("next5");

        internal static System.Drawing.Bitmap next5_s => (System.Drawing.Bitmap)ResourceManager.GetObject("next5_s");

        internal static System.Drawing.Bitmap next5_ss => (System.Drawing.Bitmap)ResourceManager.GetObject("next5_ss");

        internal static System.Drawing.Bitmap next_s => (System.Drawing.Bitmap)ResourceManager.GetObject("next_s");

        internal static System.Drawing.Bitmap next_ss => (System.Drawing.Bitmap)ResourceManager.GetObject("next_ss");

        internal static System.Drawing.Bitmap prev => (System.Drawing.Bitmap)ResourceManager.GetObject("prev");

        internal static System.Drawing.Bitmap prev20 => (System.Drawing.Bitmap)ResourceManager.GetObject("prev20");

        internal static System.Drawing.Bitmap prev20_s => (System.Drawing.Bitmap)ResourceManager.GetObject("prev20_s");

        internal static System.Drawing.Bitmap prev20_ss => (System.Drawing.Bitmap)ResourceManager.GetObject("prev20_ss");

        internal static System.Drawing.Bitmap prev5 => (System.Drawing.Bitmap)ResourceManager.GetObject("prev5");

        internal static System.Drawing.Bitmap prev5_s => (System.Drawing.Bitmap)ResourceManager.GetObject("prev5_s");

        internal static System.Drawing.Bitmap prev5_ss => (System.Drawing.Bitmap)ResourceManager.GetObject("prev5_ss");

        internal static System.Drawing.Bitmap prev_s => (System.Drawing.Bitmap)ResourceManager.GetObject("prev_s");

        internal static System.Drawing.Bitmap prev_ss => (System.Drawing.Bitmap)ResourceManager.GetObject("prev_ss");
    }
}
