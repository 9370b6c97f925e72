/*
 * View model for the device list dialog. The constructor wraps each AnalysisDevice from the
 * application settings' condition parameters in an AnalysisDeviceViewModel. Save packs the current
 * Device of every entry, in list order, into a new AnalysisDeviceList and hands it to
 * CommandBase.Instance.SetAnalysisDeviceList. Edits made in the dialog therefore reach the
 * settings only through Save.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Welbetor.LS.CVPP.CVPPSchema;
using Welbetor.LS.CVPP.CVPPModel;
using System.Windows;

namespace Welbetor.LS.CVPP.CVPPWindow
{
    public class AnalysisDeviceListEditorViewModel : INotifyPropertyChanged
    {
        private ObservableCollection<AnalysisDeviceViewModel> deviceList = new ObservableCollection<AnalysisDeviceViewModel>();

        /// <summary>
        /// Starting with an empty handler lets OnPropertyChanged invoke the event without a null
        /// check when nothing is subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, arg) => { };
        public AnalysisDeviceListEditorViewModel()
        {
            this.deviceList.Clear();
            foreach (AnalysisDevice device in CommandBase.Instance.GetAppSetting().ConditionParameter.AnalysisDevices.DeviceList)
            {
                this.deviceList.Add(new AnalysisDeviceViewModel(device));
            }
        }

        public ObservableCollection<AnalysisDeviceViewModel> DeviceList
        {
            get
            {
                return deviceList;
            }
            set
            {
                // This is a reference comparison, so assigning the same collection again raises no
                // notification.
                if (this.deviceList == value)
                {
                    return;
                }
                this.deviceList = value;
                this.OnPropertyChanged("DeviceList");

            }
        }

        public void Save()
        {
            AnalysisDeviceList deviceList = new AnalysisDeviceList();
            deviceList.DeviceList = this.DeviceList.Select(x => x.Device).ToList();
            CommandBase.Instance.SetAnalysisDeviceList(deviceList);
        }

        public void OnPropertyChanged(string name)
        {

            // Off the dispatcher's thread, the notification is queued with BeginInvoke and raised
            // later; on that thread, it is raised at once.
            if (!Application.Current.Dispatcher.CheckAccess())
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
