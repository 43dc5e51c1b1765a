namespace TBT_FW_Update
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Text.RegularExpressions;
    using System.Management;
    
    /// <summary>
    /// Interaction logic for Page1_Introduction.xaml
    /// </summary>
    public partial class Page1_Introduction : Page
    {
        public Page1_Introduction()
        {
            InitializeComponent();
        }
        string ProductID = "123";


        /// <summary>
        /// Reads the board model, then requires 64-bit Windows NT 6.1 or 6.2 and a product name
        /// containing "1886". It returns false after showing a message, and the caller shuts down.
        /// </summary>
        private bool MakeSurePlatformCorrect()
        {
            ManagementObjectSearcher searcher =
            new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_BaseBoard");
            // With several baseboard rows the last one wins. With none, "123" stays and fails the
            // model check.
            foreach (System.Management.ManagementObject board in searcher.Get())
            {
                ProductID = board["Product"].ToString();
            }

            string Message = "This utility can only be used in Windows 7 or Windows 8 64bits operating systems.";
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {

                PromptAndQuit(2, Message);
                return false;
            }
            if (Environment.OSVersion.Version.Major != 6)
            {
                PromptAndQuit(3, Message);
                return false;
            }

            if (Environment.OSVersion.Version.Minor != 1 && Environment.OSVersion.Version.Minor != 2)
            {
                PromptAndQuit(4, Message);
                return false;
            }
            if (Environment.Is64BitOperatingSystem == false)
            {
                PromptAndQuit(2, Message);
                return false;
            }

            // Case-insensitive substring match, so any product string containing 1886 passes.
            if (Regex.IsMatch(ProductID, "1886", RegexOptions.IgnoreCase) == false)
            {
                PromptAndQuit(1,"The utility does not include support for this computer.");
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Only shows the message; quitting is left to the caller.
        /// </summary>
        void PromptAndQuit(Int32 exitCode, String msg)
        {
            MessageBox.Show(msg, "Caution", MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown(0);
        }

        private void buttonContinue_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.ActiveWindow.pageContainer.Navigate(new Page2_CertificationStatus());
        }

        private void welcome_Loaded(object sender, RoutedEventArgs e)
        {
            if (!MakeSurePlatformCorrect())
                Application.Current.Shutdown(0);
        }

        private void buttonContinue_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            MainWindow.ActiveWindow.pageContainer.Navigate(new Page2_CertificationStatus());
        }

        private void buttonCancel_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            Application.Current.Shutdown(0);
        }

    }
}
