/*
 * Code-behind for a user control that only loads its XAML content.
 */
using System.Windows.Controls;

namespace VALMEBEX.Update.Configuration.View
{
    public partial class UpdatingUpdaterView : UserControl
    {
        public UpdatingUpdaterView()
        {
            InitializeComponent();
        }
    }
}
