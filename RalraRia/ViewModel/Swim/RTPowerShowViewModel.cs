/*
 * Lists serial ports the same way as the data display view model. The constructor creates
 * SerialPorts and fills it once from the port names the system reports. SelectedSerialPort holds
 * the chosen name through a generated observable property.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ZenreVex.Core.MotorModel;
using ZenreVex.Core.Tool;
using RalraRia.Model;
using RalraRia.View.Swim;
using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Windows.Controls;

namespace RalraRia.ViewModel.Swim
{
    public partial class RTPowerShowViewModel : Horizontal_ViewModelBase
    {
        public ObservableCollection<string> SerialPorts { get; set; }

        [ObservableProperty]
        private string selectedSerialPort;

        public RTPowerShowViewModel()
        {
            // 初始化ObservableCollection
            SerialPorts = new ObservableCollection<string>();
            GetSerialPorts();
        }

        private void GetSerialPorts()
        {
            try
            {
                // Names are added in the order returned, without sorting or removing duplicates.
                foreach (string port in SerialPort.GetPortNames())
                {
                    SerialPorts.Add(port);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("Error getting serial ports: " + ex.Message);
            }
        }

    }
}
