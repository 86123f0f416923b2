/*
 * Pairs a view element with its view model. The generic form reads and writes the same stored
 * model, typed; it reads as null if the stored object is another type.
 */
using System.Windows;

namespace VALMEBEX.Update.Common.UI.Framework
{
  public class ViewAndViewModel
  {
    public UIElement View { get; private set; }

    public object UntypedViewModel { get; protected set; }

    public ViewAndViewModel (UIElement view, object viewModel)
    {
      View = view;
      UntypedViewModel = viewModel;
    }
  }

  public class ViewAndViewModel<T> : ViewAndViewModel where T : ViewModelBase<T>
  {
    public T ViewModel
    {
      get
      {
        return UntypedViewModel as T;
      }

      set
      {
        UntypedViewModel = value;
      }
    }

    public ViewAndViewModel (UIElement view, T viewModel) : base (view, viewModel)
    {
    }
  }
}
