/*
 * Code-behind for the main view that unregisters the view model's event handlers when the view
 * unloads and marks unmodified F1 key releases as handled.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using VALMEBEX.Update.UI.ViewModel;

namespace VALMEBEX.Update.UI.View
{
    public partial class MainView
	{
		public MainView()
		{
			
			{
			    InitializeComponent();
                // The view model is read right after InitializeComponent, so the unload hook
                // exists only if the XAML has already set a MainViewModel as DataContext.
                var vm= DataContext as MainViewModel;
                if (vm!=null)
			    {
                    Unloaded += (obj, arg) => 
                        vm.UnregisterEventHandlers();
			    }
			}
		}

        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            var vm = DataContext as MainViewModel;
            if (vm != null)
            {
                if (e.Key == Key.F1 && Keyboard.Modifiers == ModifierKeys.None && !e.Handled)
                {
                    e.Handled = true; // prevent general help function from opening
                }
            }
            base.OnPreviewKeyUp(e);
        }

	}
}
