using System.Windows;
using System.Diagnostics;

namespace TBT_FW_Update
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private bool isShutdownRequired = false;

        public void SetShutdownIsRequired()
        {
            this.isShutdownRequired = true;
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // Set once page 2 starts touching hardware; from then on every exit restores security
            // level 1, removes both drivers and reboots.
            if (isShutdownRequired == true)
            {
                TbtDrv.DriverUninstall();
                PortIo.Security_Level(1);
                PortIo.DriverUninstall();

                Process.Start("shutdown", "/r");

            }
        }
    }
}
