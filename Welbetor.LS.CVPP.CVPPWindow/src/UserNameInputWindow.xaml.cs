/*
 * Asks for one logon user name in a small modal dialog, bound through DataContext to its own
 * UserName property. OK is enabled once the name is non-empty. The opener's CheckDuplicate
 * predicate can reject the name before DialogResult becomes true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    /// <summary>
    /// UserNameInputWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UserNameInputWindow : Window
    {
        public static readonly ICommand OK = new RoutedCommand("OK", typeof(AnalysisDeviceEditor));

        public UserNameInputWindow()
        {
            InitializeComponent();

            DataContext = this;

            // Focus moves to the name box once the window is shown, so typing goes there at once.
            Loaded += (s, e) => tboxLogonUserName.Focus();
        }

        /// <summary>
        /// The empty default keeps OK disabled until text is entered.
        /// </summary>
        public static readonly DependencyProperty UserNameProperty = DependencyProperty.Register("UserName", typeof(string), typeof(UserNameInputWindow), new UIPropertyMetadata(""));

        public Predicate<string> CheckDuplicate
        {
            get;
            set;
        }

        public string UserName
        {
            get
            {
                return (string)GetValue(UserNameProperty);
            }
            set
            {
                SetValue(UserNameProperty, value);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void OK_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !string.IsNullOrEmpty(UserName);
        }

        private void OK_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A null predicate skips the check. A duplicate shows a message and returns without a
            // true result.
            if(CheckDuplicate != null && CheckDuplicate(UserName))
            {
                MessageBox.Show("The same user name is already exists.");
                DialogResult = null;
                return;
            }

            DialogResult = true;
        }
    }
}
