/*
 * Runs the spinner storyboard while the control is visible and removes it when hidden. Visibility
 * is checked once at construction and again on each visibility change, and isRunning keeps Begin
 * and Remove from being applied twice.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace VALMEBEX.Update.UI.Components
{
    /// <summary>
    /// Interaction logic for Spinner.xaml
    /// </summary>
    public partial class Spinner : UserControl
    {
        private readonly Storyboard storyboard;
        private bool isRunning;

        public Spinner()
        {
            InitializeComponent();

            // FindResource throws if no resource with this key exists, so the XAML must define it.
            storyboard = (Storyboard)this.FindResource("spinner");

            if (IsVisible)
            {
                StartAnimation();
            }
            IsVisibleChanged += OnVisibleChanged;
        }

        private void OnVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
                StartAnimation();
            }
            else
            {
                StopAnimation();
            }
        }

        private void StartAnimation()
        {
            if (!isRunning)
            {
                // Starting the storyboard as controllable is what lets StopAnimation remove it
                // from the same element later.
                storyboard.Begin(spinner_1, true);
                isRunning = true;
            }
        }

        private void StopAnimation()
        {
            if (isRunning)
            {
                storyboard.Remove(spinner_1);
                isRunning = false;
            }
        }
    }
}
