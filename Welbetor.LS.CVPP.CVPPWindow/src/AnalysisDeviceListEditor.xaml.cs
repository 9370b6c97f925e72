/*
 * Dialog code-behind for editing the list of analysis devices held by an
 * AnalysisDeviceListEditorViewModel. Initialize must create that view model before the dialog is
 * used, since every command and the OK button reach the list through ViewModel. Add and Edit each
 * open an AnalysisDeviceEditor owned by this window, give it a duplicate test over the current
 * list, and store a deep copy of the accepted device. Delete removes the selected entries. OK
 * persists the list through Save and closes with a true result, while Cancel closes without
 * saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.CVPPModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    public partial class AnalysisDeviceListEditor : Window
    {
        public AnalysisDeviceListEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null until Initialize sets DataContext, or whenever DataContext holds some other type.
        /// </summary>
        public AnalysisDeviceListEditorViewModel ViewModel
        {
            get
            {
                return DataContext as AnalysisDeviceListEditorViewModel;
            }
        }

        public void Initialize()
        {
            this.DataContext = new AnalysisDeviceListEditorViewModel();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.ViewModel.Save();
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        public static readonly ICommand Edit = new RoutedCommand("Edit", typeof(AnalysisDeviceListEditor));

        private void Delete_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // While ViewModel is null, CanExecute keeps its default of false, so the command stays
            // disabled.
            if (this.ViewModel != null)
            {
                e.CanExecute = this.ViewModel.DeviceList.Count(x => x.IsSelected) > 0;
            }
        }

        private void Delete_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // ToArray takes a snapshot first, because removing items from the collection while
            // lazily enumerating it would throw.
            foreach (AnalysisDeviceViewModel viewmodel in this.ViewModel.DeviceList.Where(y => y.IsSelected).ToArray())
            {
                this.ViewModel.DeviceList.Remove(viewmodel);
            }
        }

        private void Add_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.ViewModel != null)
            {
                // Adding is offered only while the list is empty, so this path never yields more
                // than one device.
                e.CanExecute = this.ViewModel.DeviceList.Count < 1;
            }
        }

        private void Add_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AnalysisDeviceEditor editor = new AnalysisDeviceEditor() { Owner = this };
            // A device counts as a duplicate if its name matches an existing one, or if it shares
            // both LocalHost and LocalPort with one; the same port on a different host is allowed.
            editor.CheckDuplicate = (AnalysisDevice x) =>
            {
                foreach (AnalysisDeviceViewModel device in this.ViewModel.DeviceList)
                {
                    if (x.Name == device.Device.Name)
                    {
                        return true;
                    }
                    if (x.LocalHost == device.Device.LocalHost && x.LocalPort == device.Device.LocalPort)
                    {
                        return true;
                    }
                }
                return false;
            };
            if (editor.ShowDialog() == true)
            {
                // Copying detaches the stored device from the editor's own instance.
                this.ViewModel.DeviceList.Add(new AnalysisDeviceViewModel(editor.Device.DeepCopy()));
            }
            editor = null;
        }

        private void Edit_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.ViewModel != null)
            {
                e.CanExecute = this.ViewModel.DeviceList.Count(x => x.IsSelected) == 1;
            }
        }

        private void Edit_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AnalysisDeviceEditor editor = new AnalysisDeviceEditor() { Owner = this };
            // Selected entries are skipped, so the device under edit is not reported as a
            // duplicate of itself when its name or endpoint is unchanged.
            editor.CheckDuplicate = (AnalysisDevice x) =>
            {
                foreach (AnalysisDeviceViewModel viewmodel in this.ViewModel.DeviceList)
                {
                    AnalysisDevice device = viewmodel.Device;
                    if (!viewmodel.IsSelected)
                    {
                        if (x.Name == device.Name)
                        {
                            return true;
                        }
                        if (x.LocalHost == device.LocalHost && x.LocalPort == device.LocalPort)
                        {
                            return true;
                        }
                    }
                }
                return false;
            };

            // Single finds exactly one match here, because Edit_CanExecute enables Edit only when
            // one entry is selected.
            var selected = this.ViewModel.DeviceList.Single(x => x.IsSelected);
            // The editor works on a copy, so cancelling leaves the listed device unchanged. On OK,
            // a copy replaces it, and that raises Device's change notification for the list
            // display.
            editor.Device = selected.Device.DeepCopy();
            if (editor.ShowDialog() == true)
            {
                selected.Device = editor.Device.DeepCopy();
            }

            editor = null;
        }
    }

}
