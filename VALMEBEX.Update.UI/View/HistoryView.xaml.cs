/*
 * Code-behind for a history view that turns a double-click on a data grid cell into a call to its
 * HistoryViewModel's ViewDetails.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VALMEBEX.Update.UI.View.HelperClasses;
using VALMEBEX.Update.UI.ViewModel;

namespace VALMEBEX.Update.UI.View
{
    /// <summary>
    /// Interaction logic for HistoryView.xaml
    /// </summary>
    public partial class HistoryView : UserControl
    {
        public HistoryView()
        {
            InitializeComponent();
        }

        void RowDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click that VisualHelper does not report as landing on a grid cell does
            // nothing.
            if (VisualHelper.WasDataGridCellClicked(e))
            {
                var historyViewModel = DataContext as HistoryViewModel;
                // Skips the call when DataContext is null or not a HistoryViewModel, or when
                // CanViewDetails is false.
                if (historyViewModel != null && historyViewModel.CanViewDetails)
                {
                    historyViewModel.ViewDetails();
                }
            }
        }
    }
}
