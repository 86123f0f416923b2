/*
 * Resolves view models by name for XAML bindings and makes DataGrid columns share their grid's
 * DataContext. Reading any member name turns that name into a type in the ViewModel namespace and
 * asks StructureMap's ObjectFactory for an instance, under one static lock. The static constructor
 * makes DataContext inheritable on DataGrid and sends its changes to OnDataContextChanged, which
 * copies the grid's context onto existing and newly added columns.
 */
using System;
using System.Dynamic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VALMEBEX.Update.Common;
using VALMEBEX.Update.Common.UI;
using VALMEBEX.Update.Common.UI.Framework;
using StructureMap;

namespace VALMEBEX.Update.UI.Framework
{
    /// <summary>
    /// Dynamic object used from XAML. Any member name is looked up as a view model type in
    /// VALMEBEX.Update.UI.ViewModel and built by StructureMap.
    /// </summary>
    public class ViewModelLocator : DynamicObject
    {
        private static readonly object lockObject;

        static ViewModelLocator()
        {
            lockObject = new object();
            //Inherit the DataContext on DataGridColumn
            try
            {
                // DataGridColumn is not a FrameworkElement, so it must be added as an owner of
                // DataContextProperty before columns can hold a value for it.
                FrameworkElement.DataContextProperty.AddOwner(typeof(DataGridColumn));
                FrameworkElement.DataContextProperty.OverrideMetadata(
                    typeof(DataGrid),
                    new FrameworkPropertyMetadata(null,
                        FrameworkPropertyMetadataOptions.Inherits, OnDataContextChanged));
            }
#pragma warning disable 168
            catch (Exception ex)
#pragma warning restore 168
            {
                // Registration errors are swallowed only in the designer; at run time they leave
                // the static constructor and surface as a TypeInitializationException.
                if (!MvvmHelpers.IsInDesignMode) throw;
            }
        }

        private static void OnDataContextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dataGrid = d as DataGrid;

            if (dataGrid != null)
            {
                // Columns added later receive the grid's DataContext at that time. Subscribed when
                // the grid first gets one, so later changes add no handler.
                if (e.OldValue == null)
                {
                    dataGrid.Columns.CollectionChanged += (obj, arg) =>
                        {
                            if (arg.NewItems != null)
                                foreach (var column in arg.NewItems.Cast<DataGridColumn>())
                                {
                                    // Only columns without a DataContext of their own are filled,
                                    // so a value set on a column directly is kept.
                                    if (column.GetValue(FrameworkElement.DataContextProperty) == null)
                                        column.SetValue(FrameworkElement.DataContextProperty, dataGrid.DataContext);
                                }
                        };
                }

                foreach (var column in dataGrid.Columns)
                {
                    // A column still holding the previous DataContext takes the new one too.
                    var current = column.GetValue(FrameworkElement.DataContextProperty);
                    if (current == null || current == e.OldValue)
                        column.SetValue(FrameworkElement.DataContextProperty, e.NewValue);
                }
            }
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // Always reports success; an unknown name throws from GetViewModel instead of
            // returning false.
            result = GetViewModel(binder.Name);
            return true;
        }

        private static object GetViewModel(string name)
        {
            // The lock keeps design-time initialization and resolution from running on two threads
            // at once.
            lock (lockObject)
            {
                InitializeStructureMapForDesignMode();

                // The name must match the class name exactly; false makes a miss return null,
                // which leads to the exception below.
                var vmType = Type.GetType("VALMEBEX.Update.UI.ViewModel." + name, false);
                if (vmType != null)
                {
                    try
                    {
                        return ObjectFactory.GetInstance(vmType);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
            throw new Exception(string.Format("No view model with the specified name '{0}' was found.", name));
        }

        private static void InitializeStructureMapForDesignMode()
        {
            if (MvvmHelpers.IsInDesignMode)
            {
                // In the designer the container is set up again on every lookup, not just once.
                ObjectFactory.Initialize(x =>
                    {
                        x.AddRegistry<CommonRegistry>();
                        x.AddRegistry<CommonUiRegistry>();
                    });
            }
        }
    }
}
