/*
 * Holds one row of the work list: either a PostProcess loaded from a target folder's file, or a
 * placeholder record built from the folder and the exception raised while loading it. Both
 * ReadItem overloads fill the same properties in the same order and end by recomputing ColorBrush
 * from PostProcess.Status, so the row colour always follows the status set just before. Every
 * setter raises PropertyChanged through ViewModelBase. IsWorking also re-raises PostProcess, so
 * bindings re-read fields changed in place on the shared PostProcess object.
 */
using System;
using System.IO;
using System.Windows.Media;
using Welbetor.LS.CVPP.CVPPSchema;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    /// <summary>
    /// 作業リスト一行分。作業フォルダの PostProcess ファイルを読み込んで表示する。
    /// Items are built on a worker thread, so this is no DependencyObject and only the frozen
    /// Brushes.* are used.
    /// </summary>
    public class PostProcessListWorkItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Any exception from the load leaves this constructor, so no half-filled row is returned;
        /// the overload taking an Exception builds the row for that case.
        /// </summary>
        public PostProcessListWorkItemViewModel(TargetFolder target, bool isLoadLog)
        {
            this.ReadItem(target, isLoadLog);
        }

        public PostProcessListWorkItemViewModel(TargetFolder target, Exception exception)
        {
            this.ReadItem(target, exception);
        }

        /// <summary>
        /// Loads the PostProcess file of the target folder. Throws when the file cannot be read.
        /// </summary>
        public void ReadItem(TargetFolder target, bool isLoadLog)
        {
            // PostProcess.File_Name is joined to the target folder; isLoadLog is passed through
            // unchanged.
            this.PostProcess = PostProcess.Load(Path.Combine(target.Path, PostProcess.File_Name), isLoadLog);
            this.Message = this.PostProcess.LastErrorMessage;
            // The message is always stored, but it is shown only when the status is Error.
            this.ViewMessage = this.PostProcess.Status == StatusEnum.Error;
            // Folder existence is checked once here and is not refreshed later; a folder removed
            // afterwards still shows as present until ReadItem runs again.
            this.ExistsInputFolder = Directory.Exists(this.PostProcess.InputPath);
            this.ExistsOutputFolder = Directory.Exists(this.PostProcess.OutputPath);
            // Must come after PostProcess is assigned, because the colour is derived from its
            // Status.
            this.UpdateColorBrush();
        }

        /// <summary>
        /// Shows a target whose file could not be read, with the error as its message.
        /// </summary>
        public void ReadItem(TargetFolder target, Exception exception)
        {
            // Starts from default values and overwrites only key, path, time and status, so every
            // other field keeps its default.
            PostProcess postProcess = PostProcess.GetDefaultValue();
            postProcess.Key = target.Key;
            // The target folder path is stored as InputPath, so the input-folder check below looks
            // at that same folder.
            postProcess.InputPath = target.Path;
            postProcess.EntryTime = target.DateTime;
            // Forcing Error makes UpdateColorBrush choose red and matches ViewMessage being set to
            // true below.
            postProcess.Status = StatusEnum.Error;
            this.PostProcess = postProcess;
            this.Message = exception.Message;
            this.ViewMessage = true;
            this.ExistsInputFolder = Directory.Exists(target.Path);
            // No output path is known for a file that could not be read, so the output folder is
            // always reported as missing.
            this.ExistsOutputFolder = false;
            this.UpdateColorBrush();
        }

        private PostProcess postProcess;
        /// <summary>
        /// Replacing the object raises PropertyChanged, but changing its fields in place does not,
        /// which is why IsWorking raises this name as well.
        /// </summary>
        public PostProcess PostProcess
        {
            get { return this.postProcess; }
            set
            {
                this.postProcess = value;
                this.OnPropertyChanged("PostProcess");
            }
        }

        private bool isWorking;
        public bool IsWorking
        {
            get { return this.isWorking; }
            set
            {
                this.isWorking = value;
                this.OnPropertyChanged("IsWorking");
                // Callers change PostProcess.Status and BeginTime in place just before this.
                this.OnPropertyChanged("PostProcess");
            }
        }

        private bool viewMessage;
        public bool ViewMessage
        {
            get { return this.viewMessage; }
            set
            {
                this.viewMessage = value;
                this.OnPropertyChanged("ViewMessage");
            }
        }

        private string message;
        public string Message
        {
            get { return this.message; }
            set
            {
                this.message = value;
                this.OnPropertyChanged("Message");
            }
        }

        private decimal progressValue;
        /// <summary>
        /// No range is enforced; the setter stores whatever value the caller passes.
        /// </summary>
        public decimal ProgressValue
        {
            get { return this.progressValue; }
            set
            {
                this.progressValue = value;
                this.OnPropertyChanged("ProgressValue");
            }
        }

        private bool existsInputFolder;
        public bool ExistsInputFolder
        {
            get { return this.existsInputFolder; }
            set
            {
                this.existsInputFolder = value;
                this.OnPropertyChanged("ExistsInputFolder");
            }
        }

        private bool existsOutputFolder;
        public bool ExistsOutputFolder
        {
            get { return this.existsOutputFolder; }
            set
            {
                this.existsOutputFolder = value;
                this.OnPropertyChanged("ExistsOutputFolder");
            }
        }

        /// <summary>
        /// Mirrors the ListView selection (set by PostProcessListControl).
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Starts black, the same as the default branch of UpdateColorBrush, until ReadItem
        /// recomputes it.
        /// </summary>
        private Brush colorBrush = Brushes.Black;
        public Brush ColorBrush
        {
            get { return this.colorBrush; }
            set
            {
                this.colorBrush = value;
                this.OnPropertyChanged("ColorBrush");
            }
        }

        /// <summary>
        /// Colours the row by the status of PostProcess.
        /// </summary>
        public void UpdateColorBrush()
        {
            // Any status value not listed below falls to black.
            switch (this.PostProcess.Status)
            {
                case StatusEnum.Working:
                    this.ColorBrush = Brushes.Blue;
                    break;
                case StatusEnum.Completed:
                    this.ColorBrush = Brushes.Green;
                    break;
                case StatusEnum.Aborted:
                    this.ColorBrush = Brushes.Gray;
                    break;
                case StatusEnum.Error:
                    this.ColorBrush = Brushes.Red;
                    break;
                default:
                    this.ColorBrush = Brushes.Black;
                    break;
            }
        }
    }
}
