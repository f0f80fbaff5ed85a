using System.Drawing;

namespace ObveRia.Properties
{
    /// <summary>
    /// The program's embedded resources. One icon needs no .resx.
    /// </summary>
    internal static class Resources
    {
        internal static Icon app_icon
        {
            get { return new Icon(typeof(Resources).Assembly.GetManifestResourceStream("app_icon.ico")); }
        }
    }
}
