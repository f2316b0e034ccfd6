namespace Ixmelor.DoucheSysteem.Management.Properties
{
    /// <summary>
    /// Strongly typed access to the images in Resources.resx.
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
                    resourceMan = new System.Resources.ResourceManager("Ixmelor.DoucheSysteem.Management.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap large_frame_background
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("large_frame_background"); }
        }

        internal static System.Drawing.Bitmap nav_button_background
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("nav_button_background"); }
        }

        internal static System.Drawing.Bitmap nav_button_background_hover
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("nav_button_background_hover"); }
        }
    }
}
