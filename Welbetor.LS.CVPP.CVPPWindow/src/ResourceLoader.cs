using System.Drawing;
using System.IO;
using System.Reflection;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    /// <summary>
    /// 埋め込みリソースを読み込みます。
    /// </summary>
    public static class ResourceLoader
    {
        /// <summary>
        /// Loads the embedded icon named resourcePrefix + "." + fileName, e.g.
        /// "Welbetor.LS.CVPP.CVPPWindow.Resource.idle.ico".
        /// </summary>
        public static Icon LoadIcon(Assembly assembly, string resourcePrefix, string fileName)
        {
            using (Stream stream = assembly.GetManifestResourceStream(resourcePrefix + "." + fileName))
            {
                return new Icon(stream);
            }
        }
    }
}
