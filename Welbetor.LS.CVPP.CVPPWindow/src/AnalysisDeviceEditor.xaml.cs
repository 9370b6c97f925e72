/*
 * Edits one analysis device held in the Device dependency property. Routed command handlers enable
 * OK only when the required fields are filled, the port boxes pass validation and the device has a
 * logon user. Add opens UserNameInputWindow to append a user, and Delete removes the selected
 * ones. On OK, the opener's CheckDuplicate predicate is consulted before DialogResult becomes
 * true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Welbetor.LS.CVPP.CVPPSchema;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    /// <summary>
    /// AnalysisDeviceEditor.xaml 的交互逻辑
    /// </summary>
    public partial class AnalysisDeviceEditor : Window
    {
        public static readonly System.Windows.Input.ICommand OK = new RoutedCommand("OK", typeof(AnalysisDeviceEditor));

        public AnalysisDeviceEditor()
        {
            // Each editor starts from its own new device, so nothing entered in one carries over
            // to the next. Edit replaces it with a copy of the selected device.
            Device = new AnalysisDevice() { Name = "NewDevice", LogonUserList = new List<LogonUser>() };
            InitializeComponent();

            // Using the window as its own data context lets bindings resolve paths such as Device
            // against it.
            this.DataContext = this;
        }

        /// <summary>
        /// The default is null; the constructor gives every editor its own new device.
        /// </summary>
        public static readonly DependencyProperty DeviceProperty = DependencyProperty.Register("Device", typeof(AnalysisDevice), typeof(AnalysisDeviceEditor), new UIPropertyMetadata(null));

        /// <summary>
        /// Set by the opener to return true when the device clashes with an existing one. When it
        /// is null, OK skips the check.
        /// </summary>
        public Predicate<Welbetor.LS.CVPP.CVPPSchema.AnalysisDevice> CheckDuplicate
        {
            get;
            set;
        }

        public Welbetor.LS.CVPP.CVPPSchema.AnalysisDevice Device
        {
            get
            {
                return (Welbetor.LS.CVPP.CVPPSchema.AnalysisDevice)GetValue(DeviceProperty);
            }
            set
            {
                SetValue(DeviceProperty, value);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void OK_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command can be queried before the named text boxes exist, and until then
            // CanExecute stays at its default of false. For example, a device with its name and
            // hosts filled but an empty user list stays disabled.
            if(tboxLocalPort != null && tboxRemotePort != null)
            {
                e.CanExecute = !string.IsNullOrEmpty(Device.Name) 
                                    && !string.IsNullOrEmpty(Device.LocalHost)
                                    && !Validation.GetHasError(tboxLocalPort)
                                    && !string.IsNullOrEmpty(Device.RemoteHost)
                                    && !Validation.GetHasError(tboxRemotePort)
                                    && Device.LogonUserList.Count > 0;
            }
        }

        private void OK_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if(CheckDuplicate != null && CheckDuplicate(Device))
            {
                MessageBox.Show("The same device is already exists.");
                // A duplicate is reported and the result is not set to true.
                DialogResult = null;
                return;
            }

            DialogResult = true;
        }

        private void Delete_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if(lboxUserNames != null)
            {
                e.CanExecute = !(lboxUserNames.SelectedIndex == -1);
            }
        }

        private void Delete_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The selection is copied into an array before anything is removed, so the removals
            // work from a fixed snapshot rather than the list box's live selection.
            var selected = new LogonUser[lboxUserNames.SelectedItems.Count];
            for(int i = 0; i < selected.Length; ++i)
            {
                selected[i] = lboxUserNames.SelectedItems[i] as LogonUser;
            }

            foreach(var item in selected)
            {
                Device.LogonUserList.Remove(item);
            }

            // Redraws the list box so it shows the list after the removals.
            lboxUserNames.Items.Refresh();
        }

        private void Add_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if(Device != null)
            {
                // Add is enabled only while the list is empty. Starting from no users, Add is on
                // and OK is off; after one user is added, Add turns off and OK can turn on.
                e.CanExecute = Device.LogonUserList.Count < 1;
            }
        }

        private void Add_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var editor = new UserNameInputWindow() { Owner = this };
            // Names are compared with ordinal, case-sensitive equality, so "a" and "A" count as
            // different users.
            editor.CheckDuplicate = x => Device.LogonUserList.Exists(y => y.Name == x);
            if(editor.ShowDialog().GetValueOrDefault())
            {
                Device.LogonUserList.Add(new LogonUser() { Name = editor.UserName});

                lboxUserNames.Items.Refresh();
            }
        }
    }
}
