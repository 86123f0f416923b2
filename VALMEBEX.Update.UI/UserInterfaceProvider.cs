/*
 * Exported through MEF as the user interface provider. Constructing it sets up the dependency
 * container, and each MainView call builds a new main view named main.
 */
using System.ComponentModel.Composition;
using System.Windows;
using VALMEBEX.Update.Common.UI;
using VALMEBEX.Update.UI.View;

namespace VALMEBEX.Update.UI
{
    [Export(typeof(IUserInterfaceProvider))]
    public class UserInterfaceProvider : IUserInterfaceProvider
    {
        public UserInterfaceProvider()
        {
            UI.Intitializer.Initialize();
        }

        public UIElement MainView()
        {
            return new MainView() { Name = "main", IsTabStop = false };
        }
    }

}
