using System.Drawing;
using System.Reflection;

namespace EPMon.Properties;

/// <summary>
/// Pictures embedded in the program. graph.ico and bmpGraph.png are blank placeholders.
/// </summary>
internal static class Resources
{
    internal static Icon graph
    {
        get { return new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("EPMon.Properties.graph.ico")); }
    }

    internal static Bitmap bmpGraph
    {
        get { return new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("EPMon.Properties.bmpGraph.png")); }
    }
}
