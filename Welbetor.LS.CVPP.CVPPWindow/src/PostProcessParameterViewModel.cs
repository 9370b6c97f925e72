/*
 * Plain row data for the parameter list; values are set when the row is created and raise no
 * change notifications.
 */
namespace Welbetor.LS.CVPP.CVPPWindow
{
    /// <summary>
    /// パラメータファイル一件分（一覧の行）
    /// </summary>
    public class PostProcessParameterViewModel
    {
        public string Name { get; set; }

        public string Path { get; set; }

        public bool IsDefault { get; set; }
    }
}
