using System.Drawing;

namespace SysaRia.Properties
{
    /// <summary>
    /// The pictures embedded in the program
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The picture of the button that confirms a dialog (a blank placeholder)
        /// </summary>
        internal static Bitmap button_done
        {
            get { return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("button_done.png")); }
        }
    }
}
