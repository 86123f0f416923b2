using System.Windows.Controls;

namespace VALMEBEX.Update.UI.View
{
    /// <summary>
    /// Interaction logic for MessageBoxView.xaml
    /// </summary>
    public partial class MessageBoxView : UserControl
    {
        public MessageBoxView()
        {
            // Named fields like the message text box exist only after this call.
            InitializeComponent();
        }
    }
}
