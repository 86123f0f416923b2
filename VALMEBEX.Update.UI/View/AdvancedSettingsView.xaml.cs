using System.Windows.Controls;

namespace VALMEBEX.Update.UI.View
{
    /// <summary>
    /// Interaction logic for AdvancedSettingsView.xaml
    /// </summary>
    public partial class AdvancedSettingsView : UserControl
    {
        public AdvancedSettingsView()
        {
            // Named XAML fields such as the password boxes are null until this runs.
            InitializeComponent();
        }
    }
}
