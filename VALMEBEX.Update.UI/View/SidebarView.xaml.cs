using System.Windows.Controls;

namespace VALMEBEX.Update.UI.View
{
    /// <summary>
    /// Interaction logic for SidebarView.xaml
    /// </summary>
    public partial class SidebarView : UserControl
    {
        public SidebarView()
        {
            // Creates the four sidebar buttons declared in the XAML.
            InitializeComponent();
        }
    }
}
