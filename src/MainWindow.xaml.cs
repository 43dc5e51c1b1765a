namespace TBT_FW_Update
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public static MainWindow ActiveWindow { get; private set; }
             
        public MainWindow()
        {
            // Set before the first Navigate so pages can reach the frame through ActiveWindow.
            ActiveWindow = this;
            InitializeComponent();
            this.pageContainer.Navigate(new Page1_Introduction());
        }

    }
}
