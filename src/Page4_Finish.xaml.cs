namespace TBT_FW_Update
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for Page4_Finish.xaml
    /// </summary>
    public partial class Page4_Finish : Page
    {
        public Page4_Finish()
        {
            InitializeComponent();
        }

        const string certModeMsg_OnlyWinCertifiedDevices = "Configuration is set to only work with Thunderbolt devices that are certified for use " +
                                       "\r\nwith the latest Windows operating systems.\r\n\t\t\t" +
                    "\r\n" +
                    "This is the recommended option to ensure the best Thunderbolt device experience.";
        const string certModeMsg_AnyDevice = "Configuration is set to work with any Thunderbolt devices.\r\n" +
                    "\r\n" +
                    "A Thunderbolt device may not function properly or at all if used with an " +
                    "\r\noperating system for which the device has not been certified.";
        /// <summary>
        /// Uses the CertBit cached by the last read or toggle, with no hardware access here. False
        /// maps to certified-only and true to any device, as on page 2.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (TbtDrv.GetCertBit() == false)
                this.textMessage.Text = certModeMsg_OnlyWinCertifiedDevices;
            else
                this.textMessage.Text = certModeMsg_AnyDevice;
        }

        /// <summary>
        /// Exit runs App.Application_Exit, which reboots once page 2 has set the flag.
        /// </summary>
        private void buttonFinish_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown(0);
        }

        private void buttonFinish_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            Application.Current.Shutdown(0);
        }

    }
}
