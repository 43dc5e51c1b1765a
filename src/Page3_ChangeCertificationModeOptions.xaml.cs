namespace TBT_FW_Update
{
    using System.Windows;
    using System.Windows.Controls;
    /// <summary>
    /// Interaction logic for Page3_ChangeCertificationModeOptions.xaml
    /// </summary>
    public partial class Page3_ChangeCertificationModeOptions : Page
    {
        /// <summary>
        /// Only builds the page from its XAML, with no code-behind logic.
        /// </summary>
        public Page3_ChangeCertificationModeOptions()
        {
            InitializeComponent();
        }
      
      
    }
}
