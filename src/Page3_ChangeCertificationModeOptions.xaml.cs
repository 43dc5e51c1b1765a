namespace TBT_FW_Update
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    /// <summary>
    /// Interaction logic for Page3_ChangeCertificationModeOptions.xaml
    /// </summary>
    public partial class Page3_ChangeCertificationModeOptions : Page
    {
        /// <summary>
        /// Static, so the value outlives this page instance. After Back and a fresh page, it keeps
        /// the last selection's result until a Checked handler runs again.
        /// </summary>
        private static Boolean Toggle_flag = false;
        /// <summary>
        /// Only builds the page from its XAML, with no code-behind logic.
        /// </summary>
        public Page3_ChangeCertificationModeOptions()
        {
            InitializeComponent();
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("No changes have been made to existing Thunderbolt firmware configuration, but in order to access the firmware, the Thunderbolt driver had to be unloaded.\n\nPlease click OK now to reboot your computer and allow the Thunderbolt driver to reload and resume normal operation.", "Caution", MessageBoxButton.OK, MessageBoxImage.Warning);
            // Exit code 0 is used even though nothing was applied. The reboot comes from
            // App.Application_Exit, as page 2 has already set the shutdown flag.
            App.Current.Shutdown( 0 );
        }

        private void buttonCancel_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            MessageBox.Show("No changes have been made to existing Thunderbolt firmware configuration, but in order to access the firmware, the Thunderbolt driver had to be unloaded.\n\nPlease click OK now to reboot your computer and allow the Thunderbolt driver to reload and resume normal operation.", "Caution", MessageBoxButton.OK, MessageBoxImage.Warning);
            App.Current.Shutdown(0);
        }

        private void buttonBack_Click(object sender, RoutedEventArgs e)
        {
                MainWindow.ActiveWindow.pageContainer.NavigationService.GoBack();
        }

        private void buttonBack_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            MainWindow.ActiveWindow.pageContainer.NavigationService.GoBack();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // A true cert bit is shown as "any device" and a false one as "certified only".
            // Setting IsChecked here raises the matching Checked handler. That handler finds the
            // selection equal to the bit and sets Toggle_flag to false.
            if (TbtDrv.GetCertBit() == true)
            { 
                radioButtonWorkWithAnyDevice.IsChecked = true;
                CertifiedDevice.FontWeight = FontWeights.Normal;
                AnyDevice.FontWeight = FontWeights.Bold;
            }
            else
            { 
            radioButtonWorkOnlyWithWindowsCertified.IsChecked = true;
            CertifiedDevice.FontWeight = FontWeights.Bold;
            AnyDevice.FontWeight = FontWeights.Normal;
            }
        }

        /// <summary>
        /// Toggle_flag is set only by the radio Checked handlers. Continue toggles the firmware bit
        /// only when the chosen mode differs from the bit read at that moment. If the selection
        /// already matches, the firmware is left alone.
        /// </summary>
        private void buttonContinue_Click(object sender, RoutedEventArgs e)
        {
            if( Toggle_flag == true )
            {
                TbtDrv.Toggle_TBT_Cert();
            }
            MainWindow.ActiveWindow.pageContainer.Navigate(new Page4_Finish());
        }

        private void buttonContinue_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            // Handled, so the tap is not promoted to a Click that toggles the bit back.
            e.Handled = true;
            if (Toggle_flag == true)
            {
                TbtDrv.Toggle_TBT_Cert();
            }
            MainWindow.ActiveWindow.pageContainer.Navigate(new Page4_Finish());
        }

        /// <summary>
        /// No element in the XAML is wired to this handler.
        /// </summary>
        private void radioButtonChecked(object sender, RoutedEventArgs e)
        {
            buttonContinue.IsEnabled = true;
        }

        private void radioButtonWorkOnlyWithWindowsCertified_Checked(object sender, RoutedEventArgs e)
        {
            buttonContinue.IsEnabled = true;
            
            // Selecting "certified only" needs a toggle only when the bit is currently true.
            if (TbtDrv.GetCertBit() == true)
                Toggle_flag = true;
            else
                Toggle_flag = false;
                
        }

        private void radioButtonWorkWithAnyDevice_Checked(object sender, RoutedEventArgs e)
        {
            buttonContinue.IsEnabled = true;
            // This is the mirror of the certified handler. "Any device" needs a toggle only when
            // the bit is currently false.
            if (TbtDrv.GetCertBit() == true)
                Toggle_flag = false;
            else
                Toggle_flag = true;
        }

        /// <summary>
        /// Wired to TouchEnter, so merely sliding a finger onto the radio button selects it.
        /// </summary>
        private void radioButtonWorkOnlyWithWindowsCertified_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            radioButtonWorkOnlyWithWindowsCertified.IsChecked = true;
        }

        private void radioButtonWorkWithAnyDevice_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            radioButtonWorkWithAnyDevice.IsChecked = true;
        }

    }
}
