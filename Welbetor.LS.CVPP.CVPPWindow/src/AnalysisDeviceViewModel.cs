/*
 * Wraps one AnalysisDevice with a selection flag for list binding, raises a notification when
 * either changes, and renders the device's endpoints as text.
 */
using System;
using System.ComponentModel;
using Welbetor.LS.CVPP.CVPPSchema;
using System.Threading;
using System.Windows;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    public class AnalysisDeviceViewModel : INotifyPropertyChanged
    {
        private AnalysisDevice device;
        private bool isSelected;
        public event PropertyChangedEventHandler PropertyChanged = (sender, arg) => { };

        public AnalysisDeviceViewModel(AnalysisDevice device)
        {
            this.Device = device;
        }

        public AnalysisDevice Device
        {
            get
            {
                return device;
            }

            set
            {
                // This is reference equality, so only assigning a different object notifies;
                // changing fields of the same device raises nothing here.
                if (this.device == value)
                {
                    return;
                }
                this.device = value;
                this.OnPropertyChanged("Device");
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                if (this.isSelected == value)
                {
                    return;
                }
                this.isSelected = value;
                this.OnPropertyChanged("IsSelected");
            }
        }

        public override string ToString()
        {
            if (this.device == null)
            {
                return "";
            }
            // Formats the local endpoint, then the remote one. For example, LocalHost hostA,
            // LocalPort 5000, RemoteHost hostB and RemotePort 6000 give hostA:5000,hostB:6000.
            // With no device, an empty string is returned.
            return string.Format("{0}:{1},{2}:{3}", this.device.LocalHost, this.device.LocalPort, this.device.RemoteHost, this.device.RemotePort);
        }

        public void OnPropertyChanged(string name)
        {
            // Notifications from background threads are posted to the application dispatcher
            // asynchronously; any other thread raises them directly on itself.
            if (Thread.CurrentThread.IsBackground)
            {
                Action action = new Action(delegate ()
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
                });
                Application.Current.Dispatcher.BeginInvoke(action);
            }
            else
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

    }
}
