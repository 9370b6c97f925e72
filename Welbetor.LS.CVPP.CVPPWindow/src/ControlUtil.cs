using System.IO;
using System.Windows;
using Forms = System.Windows.Forms;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    /// <summary>
    /// 画面共通の操作
    /// </summary>
    public static class ControlUtil
    {
        /// <summary>
        /// Shows the folder dialog and returns the selected folder, or null when it is cancelled.
        /// </summary>
        public static string OpenFolderDialog(string description, string selectedPath, bool showNewFolderButton)
        {
            using (var dialog = new Forms.FolderBrowserDialog
            {
                Description = description,
                SelectedPath = selectedPath ?? "",
                ShowNewFolderButton = showNewFolderButton
            })
            {
                return dialog.ShowDialog() == Forms.DialogResult.OK ? dialog.SelectedPath : null;
            }
        }

        /// <summary>
        /// Returns the first dropped path when it is a folder, otherwise null.
        /// </summary>
        public static string GetPathString(DragEventArgs e)
        {
            var paths = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (paths != null && paths.Length > 0 && Directory.Exists(paths[0]))
            {
                return paths[0];
            }
            return null;
        }
    }
}
