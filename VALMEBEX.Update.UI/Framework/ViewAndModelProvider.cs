/*
 * Creates a view from its view model type and returns the two as a pair after binding them. The
 * view's type name comes from the view model's full name with every "ViewModel" replaced by
 * "View", so both types must follow that naming. The view model is not made here but taken from
 * the new view's DataContext. In design mode a yellow-bordered placeholder is returned instead,
 * with the view model taken from the service locator.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.UI.Framework;

namespace VALMEBEX.Update.UI.Framework
{
    public class ViewAndModelProvider : IViewAndModelProvider
    {
        private readonly IViewNavigator navigator;
        private readonly IViewModelBinder viewModelBinder;
        private readonly IServiceLocator serviceLocator;

        public ViewAndModelProvider(IViewNavigator navigator, IViewModelBinder viewModelBinder, IServiceLocator serviceLocator)
        {
            this.navigator = navigator;
            this.serviceLocator = serviceLocator;
            this.viewModelBinder = viewModelBinder;
        }

        public ViewAndViewModel<T> For<T>() where T : ViewModelBase<T>
        {
            // Passing null skips the pre-init step.
            return For<T>(null);
        }

        public ViewAndViewModel<T> For<T>(Action<T> preInit) where T : ViewModelBase<T>
        {
            Console.WriteLine(typeof(T).Name);
            var sw = new Stopwatch();
            sw.Start();

            var viewModelName = typeof (T).FullName;
            // Every "ViewModel" in the full name is replaced, including the namespace. For
            // example, "VALMEBEX.Update.UI.ViewModel.SidebarViewModel" becomes
            // "VALMEBEX.Update.UI.View.SidebarView".
            var viewName = viewModelName.Replace("ViewModel", "View");


            if (MvvmHelpers.IsInDesignMode)
                return ForDesignMode<T>(viewName);

            // Without an assembly-qualified name, Type.GetType searches only the calling assembly
            // and mscorlib, so the view must live in this assembly; a miss throws because
            // throwOnError is true.
            var viewType = Type.GetType(viewName, true);
            var view = Activator.CreateInstance(viewType) as FrameworkElement;
            var timeFindViewMs = sw.ElapsedMilliseconds;

            // Building the view must already have set its DataContext to an instance of T, as the
            // error message expects, through the view model locator.
            var viewModel = (view.DataContext as T);
            if (viewModel == null)
                throw new Exception(string.Format("The DataContext on '{0}' is not set to an view model of type '{1}. Make sure that the view is using the view model locator correctly.'", viewName, viewModelName));

            // Runs before Bind, so values set by preInit are in place when the binder wires view
            // and view model together.
            if (preInit != null) preInit(viewModel);

            viewModelBinder.Bind(view, viewModel);

            var timeBindViewMs = sw.ElapsedMilliseconds;
            sw.Stop();

            return new ViewAndViewModel<T>(view, viewModel);
        }

        private ViewAndViewModel<T> ForDesignMode<T>(string viewName) where T : ViewModelBase<T>
        {
            var helpText = "Design-time view of\n"+viewName;
            var vm = serviceLocator.Get<T>();

            var v = new Border
            {
                DataContext = vm,
                BorderThickness = new Thickness(5),
                BorderBrush = Brushes.Yellow,
                Background = Brushes.Transparent,
                Child = new TextBlock { Foreground = Brushes.Black, Text = helpText, TextAlignment = TextAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center},
            };

            return new ViewAndViewModel<T>(v, vm);
        }
    }
}
