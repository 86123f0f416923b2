/*
 * Connects views to view models and manages keyboard focus during navigation. Bind sets the data
 * context and wires view-model methods to same-named controls and key gestures. Once the view
 * loads, it walks the logical tree and rebuilds input bindings so they validate through the view
 * model's IDataErrorInfo and re-validate when dependent properties change. On each navigator
 * change, the binder stores the focused element for the view being left. Once the new topmost view
 * is loaded, it focuses that view's stored element or its first focusable, enabled child. The main
 * window and the previous view are kept between navigations.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup.Primitives;
using System.Windows.Media;

namespace VALMEBEX.Update.Common.UI.Framework
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Reflection;

  using VALMEBEX.Update.Common.UI.Components;

  public class ViewModelBinder : IViewModelBinder
  {
    public ViewModelBinder (IViewNavigator viewNavigator)
    {
      // Without a navigator, views are still bound, but no focus handling takes place.
      if (viewNavigator != null)
      {
        viewNavigator.CurrentChanged += CurrentViewChanged;
      }
    }

    public void Bind (FrameworkElement view, object viewModel)
    {
      // Only ContentControl views are accepted; any other element fails at once with its type
      // name.
      if (!(view is ContentControl))
      {
        throw new InvalidOperationException (String.Format ("The view '{0}' is not a ContentControl.", view.GetType().Name));
      }

      view.DataContext = viewModel;

      // Validation setup waits for the first Loaded event, and the handler removes itself so later
      // loads do not repeat it.
      RoutedEventHandler configureBindings = null;

      configureBindings = (obj, arg) =>
      {
        ConfigureBindingsForDataValidation (view);
        view.Loaded -= configureBindings;
      };

      view.Loaded += configureBindings;

      // Commands are bound at once, without waiting for loading. The method and property lists
      // come from the view model's runtime type.
      BindCommands (viewModel, view, viewModel.GetType().GetMethods(), viewModel.GetType().GetProperties());

      // Outside the designer, Tab and Ctrl+Tab wrap around inside the view, and the view accepts
      // Enter.
      if (! MvvmHelpers.IsInDesignMode)
      {
        KeyboardNavigation.SetTabNavigation (view, KeyboardNavigationMode.Cycle);
        KeyboardNavigation.SetControlTabNavigation (view, KeyboardNavigationMode.Cycle);
        KeyboardNavigation.SetAcceptsReturn (view, true);
      }
    }

    private static void ConfigureBindingsForDataValidation (FrameworkElement view)
    {
      // All bindings are collected before any is replaced, so the tree walk finishes before
      // rebinding starts.
      var bindings = new List<Tuple<FrameworkElement, Binding, DependencyProperty>>();

      FindBindings (view, (element, binding, dp) => bindings.Add (new Tuple<FrameworkElement, Binding, DependencyProperty> (element, binding, dp)));

      foreach (var tuple in bindings)
      {
        var element = tuple.Item1;
        var binding = tuple.Item2;
        var dp = tuple.Item3;

        // Only input-like targets are rebuilt: any bound property of a text box, an items
        // control's SelectedItem, a toggle's IsChecked, a date picker's SelectedDate, the password
        // box helper property, and any element using the validation rule property.
        var isBoundControl =
          (element is TextBoxBase) ||
          (element is ItemsControl && dp.Name == "SelectedItem") ||
          (element is ToggleButton && dp.Name == "IsChecked") ||
          (element is DatePicker && dp.Name == "SelectedDate") ||
          (element is PasswordBox && dp == PasswordBoxAssistant.BoundPassword) ||
          (dp == Properties.ValidationRuleProperty);

        if (isBoundControl)
        {
          // Rebinding runs again whenever the element's data context changes, because whether and
          // how it validates depends on that context.
          element.DataContextChanged += (obj, arg) => ConfigureBindingsForDataValidation (element, binding, dp);
          ConfigureBindingsForDataValidation (element, binding, dp);
        }
      }
    }

    private static void ConfigureBindingsForDataValidation (FrameworkElement element, Binding binding, DependencyProperty dp)
    {
      // The context must supply both error info and model property names. If either is missing, or
      // if the path is not one of those names, the original binding stays unchanged.
      var viewModel = element.DataContext as IDataErrorInfoExt;
      var notifies = element.DataContext as INotifyPropertyChangedExt;

      if (viewModel != null && notifies != null && binding.Path != null && binding.Path.Path != null && notifies.ModelPropertyNames.Contains (binding.Path.Path))
      {
        // Copies the original's settings but forces data-error validation, validation-error
        // notification and source updates on every change, so errors show while typing. Any
        // setting of the original that is not listed here does not reach the new binding.
        var newBinding = new Binding
        {
          BindingGroupName = binding.BindingGroupName,
          BindsDirectlyToSource = binding.BindsDirectlyToSource,
          Converter = binding.Converter,
          ConverterCulture = binding.ConverterCulture,
          ConverterParameter = binding.ConverterParameter,
          ElementName = binding.ElementName,
          FallbackValue = binding.FallbackValue,
          Mode = binding.Mode,
          NotifyOnSourceUpdated = binding.NotifyOnSourceUpdated,
          NotifyOnTargetUpdated = binding.NotifyOnTargetUpdated,
          NotifyOnValidationError = true,
          Path = binding.Path,
          StringFormat = binding.StringFormat,
          TargetNullValue = binding.TargetNullValue,
          UpdateSourceExceptionFilter = binding.UpdateSourceExceptionFilter,
          UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
          ValidatesOnDataErrors = true,
          ValidatesOnExceptions = binding.ValidatesOnExceptions,
          XPath = binding.XPath
        };

        // A binding cannot be edited once it is in use, so the old binding is cleared and the new
        // one is set in its place.
        BindingOperations.ClearBinding (element, dp);
        BindingOperations.SetBinding (element, dp, newBinding);

        var be = BindingOperations.GetBindingExpression (element, dp);
        var propertyName = binding.Path.Path;

        if (be != null)
        {
          // Gets the properties this one's rules depend on. For example, an end date whose rule
          // depends on a start date is checked again when the start date changes.
          var dependsOn = viewModel.GetDependenciesForModelProperty (propertyName);

          if (dependsOn.Any())
          {
            // The flag blocks re-entry: if updating the source raises a change for one of the
            // dependencies, the handler would otherwise start the same update again.
            var updating = false;

            PropertyChangedEventHandler onDependencyChanged = (obj, arg) =>
            {
              if (!updating && dependsOn.Contains (arg.PropertyName))
              {
                updating = true;

                try
                {
                  // Pushing the target value back to the source runs the IDataErrorInfo check for
                  // this property again.
                  be.UpdateSource();
                }
                finally
                {
                  updating = false;
                }
              }
            };
            notifies.PropertyChanged += onDependencyChanged;

            // The next data context sets this up again, so this view model's subscription ends.
            DependencyPropertyChangedEventHandler unsubscribe = null;
            unsubscribe = (obj, arg) =>
            {
              notifies.PropertyChanged -= onDependencyChanged;
              element.DataContextChanged -= unsubscribe;
            };
            element.DataContextChanged += unsubscribe;
          }
        }
      }
    }

    /// <summary>
    /// Walks the logical tree from element. For each FrameworkElement, it reports every binding set
    /// on a public static dependency property of the element's type or its base types, and every
    /// binding on an attached property found in its markup properties.
    /// </summary>
    private static void FindBindings (DependencyObject element, Action<FrameworkElement, Binding, DependencyProperty> callbackDelegate)
    {
      if (element is FrameworkElement)
      {
        // FlattenHierarchy includes static members declared on base classes, so inherited
        // dependency properties are found too.
        foreach (var memberInfo in element.GetType().GetMembers (BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
        {
          DependencyProperty dp = null;

          if (memberInfo.MemberType == MemberTypes.Field)
          {
            var fieldInfo = (FieldInfo) memberInfo;

            if (typeof (DependencyProperty).IsAssignableFrom (fieldInfo.FieldType))
            {
              // Reading a static field ignores the instance that is passed in.
              dp = (DependencyProperty) fieldInfo.GetValue (element);
            }
          }
          else if (memberInfo.MemberType == MemberTypes.Property)
          {
            var propertyInfo = (PropertyInfo) memberInfo;

            if (typeof (DependencyProperty).IsAssignableFrom (propertyInfo.PropertyType))
            {
              dp = (DependencyProperty) propertyInfo.GetValue (element, null);
            }
          }

          if (dp != null)
          {
            var binding = BindingOperations.GetBinding (element, dp);

            if (binding != null)
            {
              callbackDelegate ((FrameworkElement) element, binding, dp);
            }
          }
        }


        // Attached properties are declared on other types, so the member scan above does not cover
        // them.
        foreach (var dp in GetAttachedProperties (element))
        {
          var binding = BindingOperations.GetBinding (element, dp);

          if (binding != null)
          {
            callbackDelegate ((FrameworkElement) element, binding, dp);
          }
        }
      }

      // DialogRoot's Content and Buttons are searched directly instead of its logical children. A
      // null Content or Buttons adds nothing, because no type test matches null.
      if (element is DialogRoot)
      {
        FindBindings (((DialogRoot) element).Content, callbackDelegate);
        FindBindings (((DialogRoot) element).Buttons, callbackDelegate);
      }
      else if (element is FrameworkElement || element is FrameworkContentElement)
      {
        // A FrameworkContentElement such as a Hyperlink has no bindings of its own reported, but
        // its logical children are still searched.
        foreach (var child in LogicalTreeHelper.GetChildren (element).OfType<DependencyObject>())
        {
          FindBindings (child, callbackDelegate);
        }
      }
    }

    /// <summary>
    /// Reads the element's properties as MarkupWriter describes them for serialization, and keeps
    /// only the attached ones.
    /// </summary>
    public static IEnumerable<DependencyProperty> GetAttachedProperties (DependencyObject element)
    {
      return
        from prop in MarkupWriter.GetMarkupObjectFor (element).Properties
        where prop.IsAttached
        select prop.DependencyProperty;
    }

    /// <summary>
    /// Stores focus for the view being left, then, once the new topmost view is loaded, restores
    /// focus in it or chooses a new target.
    /// </summary>
    private void CurrentViewChanged (object sender, EventArgs e)
    {
      var navigator = (IViewNavigator) sender;

      if (navigator.Current != null)
      {
        // The main window is looked up until found and then cached. It stays null while the view
        // is not yet in a window, and the Loaded handler tries again.
        mainWindow = mainWindow ?? FindParentWindow (navigator.Current.View);

        if (currentView != null && mainWindow != null)
        {
          // Stores the window's focused element on the leaving view, so FindElementToFocus returns
          // it when that view is topmost again.
          FocusManager.SetFocusedElement (currentView, FocusManager.GetFocusedElement (mainWindow));
        }

        // NOTE: regular element focus algorithm which uses UIElement.Focus() or Keyboard.Focus(...) seems to not work properly
        // when called before an element has recieved the Loaded event, so let's register a Loaded event and do this after the
        // element has been loaded but before it becomes visible to the user


        var topmostView = navigator.AllViews.Any() ? navigator.AllViews.First().View as FrameworkElement : null;


        // The first entry of AllViews counts as topmost. If the list is empty or the view is not a
        // FrameworkElement, focusing is skipped.
        if (topmostView != null)
        {
          RoutedEventHandler loadedHandler = null;

          loadedHandler = (obj, arg) =>
          {
            mainWindow = mainWindow ?? FindParentWindow (obj as UIElement);

            // NOTE: even though we subscribed particularly to 'topmostView', the loaded event may have been delayed
            // and navigateTo() public method could have been called much later (~ half a second after all Loaded events
            // had already been called, in my synthetic testing scenario) resulting in the subscription being triggered
            // by a completely unrelated view

            var topmostViewNow = navigator.AllViews.Any() ? navigator.AllViews.First().View as FrameworkElement : null;

            // Focus is applied only if this view is still topmost when the handler runs.
            if (topmostView == topmostViewNow)
            {
              var elementToFocus = FindElementToFocus (topmostView);

              Console.WriteLine ("VMB: Focusing element: " + elementToFocus);
              // Sets logical focus within the window's scope, then gives the window keyboard focus
              // so that element receives it.
              FocusManager.SetFocusedElement (mainWindow, elementToFocus);
              Keyboard.Focus (mainWindow);

              var focusedElement = FocusManager.GetFocusedElement (mainWindow);

              // Focus on a descendant of the target counts as success. Otherwise the view's first
              // focusable child is used instead.
              if (focusedElement != elementToFocus && !IsParent (elementToFocus as DependencyObject, focusedElement as DependencyObject))
              {
                elementToFocus = FindFirstFocusableChild (topmostView);

                Console.WriteLine ("VMB: Focusing element: " + elementToFocus);
                FocusManager.SetFocusedElement (mainWindow, elementToFocus);
              }
            }

            // The handler removes itself even when it is called directly below, so it does not run
            // again on a later load.
            topmostView.Loaded -= loadedHandler;
          };

          topmostView.Loaded += loadedHandler;

          // NOTE: if the topmost view is already loaded, for example if clearing a popup, we need to execute focus forwarding right away instead

          if (topmostView.IsLoaded)
          {
            // Passing topmostView as the sender makes the window lookup start from that view.
            loadedHandler (topmostView, new RoutedEventArgs());
          }
        }

        // The view whose focus will be stored at the next navigation; if it is null, storing is
        // skipped.
        currentView = topmostView;
      }
    }

    /// <summary>
    /// Climbs from child toward the root and returns true if parent is any ancestor, not only the
    /// direct parent. Reaching the root ends with false.
    /// </summary>
    private static bool IsParent (DependencyObject parent, DependencyObject child)
    {
      if (parent == null || child == null)
      {
        return false;
      }

      // A content element such as a Hyperlink is no Visual; it has only a logical parent.
      var childParent = child is Visual || child is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent (child) : LogicalTreeHelper.GetParent (child);

      if (childParent == parent)
      {
        return true;
      }

      return IsParent (parent, childParent);
    }

    private static IInputElement FindElementToFocus (UIElement view)
    {
      // Prefers the element stored for this view if it can still take focus. Otherwise it uses the
      // first focusable child, and finally the view itself.
      var elementToFocus = FocusManager.GetFocusedElement (view);

      if (elementToFocus == null || !elementToFocus.Focusable || !elementToFocus.IsEnabled)
      {
        elementToFocus = FindFirstFocusableChild (view);
      }

      return elementToFocus ?? view;
    }

    /// <summary>
    /// Searches the visual tree depth-first in child order. A focusable, enabled element is
    /// returned without looking beneath it. An unfocusable element's subtree is searched before its
    /// later siblings.
    /// </summary>
    private static FrameworkElement FindFirstFocusableChild (DependencyObject parent)
    {
      FrameworkElement firstFocusableChild = null;

      for (var i = 0; i < VisualTreeHelper.GetChildrenCount (parent) && firstFocusableChild == null; i++)
      {
        var child = VisualTreeHelper.GetChild (parent, i);
        var element = child as FrameworkElement;

        if (element != null && element.Focusable && element.IsEnabled)
        {
          firstFocusableChild = element;
          break;
        }

        firstFocusableChild = FindFirstFocusableChild (child);
      }

      return firstFocusableChild;
    }

    /// <summary>
    /// Climbs visual parents only, starting above child, so a child that is itself a Window is not
    /// returned. Null means no window ancestor, as before the view is attached.
    /// </summary>
    public static Window FindParentWindow (DependencyObject child)
    {
      var parentObject = VisualTreeHelper.GetParent (child);

      if (parentObject == null)
      {
        return null;
      }

      var window = parentObject as Window;

      if (window != null)
      {
        return window;
      }

      return FindParentWindow (parentObject);
    }

    /// <summary>
    /// A public method becomes a command when the view has an element with the same name or the
    /// method carries KeyGesture attributes. A property named "Can" plus the method name, e.g.
    /// CanSave for Save, is passed to the command along with it.
    /// </summary>
    private static void BindCommands (object viewModel, FrameworkElement view, IEnumerable<MethodInfo> methods, IEnumerable<PropertyInfo> properties)
    {
      foreach (var method in methods)
      {
        var attributes = method.GetCustomAttributes (typeof (KeyGestureAttribute), true).Cast<KeyGestureAttribute>();
        // Looks up the element by name in the view's name scope.
        var control = view.FindName (method.Name);

        if (control != null || attributes.Any())
        {
          var foundPropertyName = "Can" + method.Name;
          var associatedStateProperty = properties.FirstOrDefault (x => x.Name == foundPropertyName);

          var command = new ReflectiveCommand (viewModel, method, associatedStateProperty);

          if (control != null)
          {
            TrySetCommand (control, command);
          }

          foreach (var attr in attributes)
          {
            // Each attribute adds a key binding on the view itself, so the shortcut works while
            // focus is inside the view.
            view.InputBindings.Add (new InputBinding (command, new KeyGesture (attr.Key, attr.ModifierKeys)));
          }
        }
      }
    }

    private static void TrySetCommand (object control, ICommand command)
    {
      // Tries button, then hyperlink, then menu item. A named element of any other type gets no
      // command, though its key gestures still apply.
      if (TrySetCommandBinding<ButtonBase> (control, ButtonBase.CommandProperty, command))
      {
        return;
      }

      if (TrySetCommandBinding<Hyperlink> (control, Hyperlink.CommandProperty, command))
      {
        return;
      }

      TrySetCommandBinding<MenuItem> (control, MenuItem.CommandProperty, command);
    }

    private static bool TrySetCommandBinding<T> (object control, DependencyProperty property, ICommand command) where T : DependencyObject
    {
      var ui = control as T;

      if (ui != null)
      {
        // The binding's source is the command object and it has no path, so Command receives the
        // command itself.
        BindingOperations.SetBinding (ui, property, new Binding { Source = command });
        return true;
      }

      return false;
    }

    /// <summary>
    /// Cached once found and reused for all later navigations.
    /// </summary>
    private System.Windows.Window mainWindow;
    private FrameworkElement currentView;
  }
}
