namespace TBT_FW_Update
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Threading;

    /// <summary>
    /// Interaction logic for Page2_CertificationStatus.xaml
    /// </summary>
    public partial class Page2_CertificationStatus : Page
    {
        const string certModeMsg_OnlyWinCertifiedDevices = "Configuration is set to only work with Thunderbolt devices that are \r\ncertified for use with the latest Windows operating systems.\r\n\r\nThis is the recommended option to ensure the best Thunderbolt\r\ndevice experience.\r\n\r\nIf you want to change the configuration, click Continue.";
        const string certModeMsg_AnyDevice = "Configuration is set to work with any Thunderbolt devices.\r\n\r\nA Thunderbolt device may not function properly or at all if used with an \r\noperating system for which the device has not been certified.\r\n\r\nIf you want to change the configuration, click Continue.";
        const string certModeMsg_NoFirmwareAccess = "The Thunderbolt firmware could not be accessed, so its configuration cannot be read \r\nor changed.\r\n\r\nClick Cancel to reboot your computer and allow the Thunderbolt driver to reload and \r\nresume normal operation.";
        public Page2_CertificationStatus()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the hardware sequence when the page shows. Continue stays hidden and disabled until
        /// the sequence completes.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            ushort Retries = 10;
            uint DeviceID = 0;

            if (PortIo.IsDriverInstalled() == false)
                PortIo.DriverInstall();
            (App.Current as App).SetShutdownIsRequired();
            PortIo.Security_Level(0);
            // Polls up to 10 times, 200 ms apart (about 2 s), for the dword to read 0x15488086.
            // That is device 0x1548 in the high half and vendor 0x8086 in the low half. The page
            // carries on whether or not it matched.
            while (Retries > 0)
            {
                DeviceID = PortIo.Read_PCI_Dword(5, 0, 0, 0); // bus 5, device 0, function 0, register 0: the vendor and device IDs
                if (DeviceID == 0x15488086)
                    break;
                Retries--;
                Thread.Sleep(200);
            }
            

            //Get FW cert info into CertBit
            TbtDrv.DriverInstall();
            // Fixed two-second pause between the driver install and the library init.
            System.Threading.Thread.Sleep(2000);
                    
            // Opens the library, connects and takes software access before the cert bit is read.
            Int32 tbt_state = TbtDrv.TBT_SWHW_Init();
            // On a failure Continue stays hidden and disabled, and only Cancel is left.
            if (tbt_state != 0)
            {
                this.textBoxMessage.Text = certModeMsg_NoFirmwareAccess;
                return;
            }
            // True means bit 26 of image dword 30 is set, shown as the any-device setting.
            if (TbtDrv.Update_TBT_Cert_status() == true)
            {
                
                this.textBoxMessage.Text = certModeMsg_AnyDevice;
            }
            else
            {
                
                this.textBoxMessage.Text = certModeMsg_OnlyWinCertifiedDevices;
            }

            this.buttonContinue.Visibility = Visibility.Visible;
            this.buttonContinue.IsEnabled = true;
        }

        private void buttonContinue_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.ActiveWindow.pageContainer.Navigate(new Page3_ChangeCertificationModeOptions());
        }

        /// <summary>
        /// Exit runs App.Application_Exit, which reboots because the shutdown flag is already set.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("No changes have been made to existing Thunderbolt firmware configuration, but " +
"in order to access the firmware, the Thunderbolt driver had to be unloaded.\n\n" +
"Please click OK now to "
+"reboot your computer and allow the Thunderbolt driver to reload and resume normal operation.", "Caution", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            // quit the program
            Application.Current.Shutdown(0);
        }

        /// <summary>
        /// Touch mirrors Click, so a tap gives the same result.
        /// </summary>
        private void buttonContinue_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            MainWindow.ActiveWindow.pageContainer.Navigate(new Page3_ChangeCertificationModeOptions());
        }

        private void buttonCancel_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            MessageBox.Show("No changes have been made to existing Thunderbolt firmware configuration, but " +
"in order to access the firmware, the Thunderbolt driver had to be unloaded.\n\n" +
"Please click OK now to "
+ "reboot your computer and allow the Thunderbolt driver to reload and resume normal operation.", "Caution", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            // quit the program
            Application.Current.Shutdown(0);
        }


    }
}
