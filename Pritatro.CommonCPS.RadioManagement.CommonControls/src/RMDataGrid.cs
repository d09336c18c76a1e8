/*
 * Extends the Infragistics XamDataGrid with dependency properties for toolbar, status bar, button,
 * search and progress visibility, for selected and total counts, and for commands. Each non-null
 * Add, Delete, Edit, Import and ImportData command also gets a keyboard binding on the grid. On
 * RequestBringIntoView the grid walks its visual tree for the first RMLinkButton and RMTextBox,
 * once per grid, and wires both to run SearchCommand with the box's text and the DataSource. A
 * later DataSource change clears that text. HideColumn and RemoveColumn act only on the first
 * field layout and ignore failures.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Infragistics.Controls.Grids;
using System.Windows.Media;
using Infragistics.Windows.DataPresenter;
using Pritatro.CommonCPS.RadioManagement.CommonControls.CustomControls.XamGridHelpers;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Controls;

namespace Pritatro.CommonCPS.RadioManagement.CommonControls
{
    public class RMDataGrid : XamDataGrid
    {

        /// <summary>
        /// Both counts default to -1 and are only stored here; no code in this class reads them.
        /// </summary>
        public static readonly DependencyProperty CustomizedSelectedCountProperty = DependencyProperty.Register("CustomizedSelectedCount", typeof(int), typeof(RMDataGrid), new FrameworkPropertyMetadata(-1));

        public static readonly DependencyProperty CustomizedTotalCountProperty = DependencyProperty.Register("CustomizedTotalCount", typeof(int), typeof(RMDataGrid), new FrameworkPropertyMetadata(-1));

        /// <summary>
        /// The visibility properties are only stored here and are not read by this class; all
        /// default to Visible except ProgressBarVisibility.
        /// </summary>
        public static readonly DependencyProperty ToolbarVisibilityProperty = DependencyProperty.Register("ToolbarVisibility", typeof(Visibility), typeof(RMDataGrid), new FrameworkPropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty StatusbarVisibilityProperty = DependencyProperty.Register("StatusbarVisibility", typeof(Visibility), typeof(RMDataGrid), new FrameworkPropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty ExportButtonVisibilityProperty = DependencyProperty.Register("ExportButtonVisibility", typeof(Visibility), typeof(RMDataGrid), new FrameworkPropertyMetadata(Visibility.Visible));
        
        public static readonly DependencyProperty ImportButtonVisibilityProperty = DependencyProperty.Register("ImportButtonVisibility", typeof(Visibility), typeof(RMDataGrid), new FrameworkPropertyMetadata(Visibility.Visible));
       
        public static readonly DependencyProperty ImportDataButtonVisibilityProperty = DependencyProperty.Register("ImportDataButtonVisibility", typeof(Visibility), typeof(RMDataGrid), new FrameworkPropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty SearchVisibilityProperty = DependencyProperty.Register("SearchVisibility", typeof(Visibility), typeof(RMDataGrid), new FrameworkPropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Defaults to Hidden rather than Collapsed, so in WPF layout the element still takes its
        /// space while invisible.
        /// </summary>
        public static readonly DependencyProperty ProgressBarVisibilityProperty = DependencyProperty.Register("ProgressBarVisibility", typeof(Visibility), typeof(RMDataGrid), new FrameworkPropertyMetadata(Visibility.Hidden));

        public static readonly DependencyProperty AddCommandProperty = DependencyProperty.Register("AddCommand", typeof(ICommand), typeof(RMDataGrid), new FrameworkPropertyMetadata(AddCommandPropertyChangedCallback));

        public static readonly DependencyProperty DeleteCommandProperty = DependencyProperty.Register("DeleteCommand", typeof(ICommand), typeof(RMDataGrid), new FrameworkPropertyMetadata(DeleteCommandPropertyChangedCallback));

        public static readonly DependencyProperty EditCommandProperty = DependencyProperty.Register("EditCommand", typeof(ICommand), typeof(RMDataGrid), new FrameworkPropertyMetadata(EditCommandPropertyChangedCallback));

        /// <summary>
        /// Import and ImportData are typed as Prism DelegateCommand, not ICommand, so a binding
        /// must supply that concrete type.
        /// </summary>
        public static readonly DependencyProperty ImportCommandProperty = DependencyProperty.Register("ImportCommand", typeof(DelegateCommand), typeof(RMDataGrid), new FrameworkPropertyMetadata(ImportCommandPropertyChangedCallback));

        public static readonly DependencyProperty ImportDataCommandProperty = DependencyProperty.Register("ImportDataCommand", typeof(DelegateCommand), typeof(RMDataGrid), new FrameworkPropertyMetadata(ImportDataCommandPropertyChangedCallback));

        /// <summary>
        /// Has no change callback and no key binding; it runs only through ExecuteSearchCmd, on
        /// Enter in the search box or a click on the link button.
        /// </summary>
        public static readonly DependencyProperty SearchCommandProperty = DependencyProperty.Register("SearchCommand", typeof(DelegateCommand<object[]>), typeof(RMDataGrid));

        /// <summary>
        /// Search box found by SetSearchControlEvent. It stays null until both the link button and
        /// the box are found, and once set it marks the search handlers as attached, so they are
        /// never attached twice.
        /// </summary>
        private RMTextBox _rmTextBox = null;

        /// <summary>
        /// Initializes the <see cref="RMDataGrid"/> class.
        /// </summary>
        static RMDataGrid()
        {
            // Makes WPF look up the default theme style keyed by RMDataGrid instead of the one for
            // XamDataGrid.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RMDataGrid), new FrameworkPropertyMetadata(typeof(RMDataGrid)));

            Type typeOfThisDependencyObject = typeof(CellBase);
            typeOfThisDependencyObject.ToString();
        }

        public RMDataGrid()
            : base()
        {
            // Creates an AddedRowSelector for this grid; no reference to it is kept here.
            new AddedRowSelector(this);

            // These are set as local values, which outrank style setters, so these three buttons
            // stay collapsed unless code or a binding on the instance sets them.
            ExportButtonVisibility = Visibility.Collapsed;
            ImportButtonVisibility = Visibility.Collapsed;
            ImportDataButtonVisibility = Visibility.Collapsed;
            // The visual tree is not built yet in the constructor, so the search-control lookup
            // runs on each RequestBringIntoView until it succeeds.
            this.RequestBringIntoView += RMDataGrid_RequestBringIntoView;
        }

        void RMDataGrid_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // After the first successful wiring this call returns without walking the tree again.
            SetSearchControlEvent();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // The check matches on the property name. Before the search box has been found there
            // is nothing to clear, so the check skips it.
            if (e.Property.Name == "DataSource" && _rmTextBox != null)
            {
                _rmTextBox.Text = string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the customized selected count.
        /// </summary>
        /// <value>
        /// The customized selected count.
        /// </value>
        public int CustomizedSelectedCount
        {
            get
            {
                return (int)GetValue(CustomizedSelectedCountProperty);
            }
            set
            {
                SetValue(CustomizedSelectedCountProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the customized total count.
        /// </summary>
        /// <value>
        /// The customized total count.
        /// </value>
        public int CustomizedTotalCount
        {
            get
            {
                return (int)GetValue(CustomizedTotalCountProperty);
            }
            set
            {
                SetValue(CustomizedTotalCountProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the tool bar visibility.
        /// </summary>
        /// <value>
        /// The tool bar visibility.
        /// </value>
        public Visibility ToolbarVisibility
        {
            get
            {
                return (Visibility)GetValue(ToolbarVisibilityProperty);
            }
            set
            {
                SetValue(ToolbarVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the statusbar visibility.
        /// </summary>
        /// <value>
        /// The statusbar visibility.
        /// </value>
        public Visibility StatusbarVisibility
        {
            get
            {
                return (Visibility)GetValue(StatusbarVisibilityProperty);
            }
            set
            {
                SetValue(StatusbarVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the export button visibility.
        /// </summary>
        /// <value>
        /// The export button visibility.
        /// </value>
        public Visibility ExportButtonVisibility
        {
            get
            {
                return (Visibility)GetValue(ExportButtonVisibilityProperty);
            }
            set
            {
                SetValue(ExportButtonVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets an import button's visibility property
        /// </summary>
        public Visibility ImportButtonVisibility
        {
            get
            {
                return (Visibility)GetValue(ImportButtonVisibilityProperty);
            }
            set
            {
                SetValue(ImportButtonVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the import data button visibility property.
        /// </summary>
        public Visibility ImportDataButtonVisibility
        {
            get
            {
                return (Visibility)GetValue(ImportDataButtonVisibilityProperty);
            }
            set
            {
                SetValue(ImportDataButtonVisibilityProperty, value);
            }
        }

        public Visibility SearchVisibility
        {
            get
            {
                return (Visibility)GetValue(SearchVisibilityProperty);
            }
            set
            {
                SetValue(SearchVisibilityProperty, value);
            }
        }

        public Visibility ProgressBarVisibility
        {
            get
            {
                return (Visibility)GetValue(ProgressBarVisibilityProperty);
            }
            set
            {
                SetValue(ProgressBarVisibilityProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the add command.
        /// </summary>
        /// <value>
        /// The add command.
        /// </value>
        public ICommand AddCommand
        {
            // Returns null when the value is unset or is not an ICommand.
            get { return GetValue(AddCommandProperty) as ICommand; }
            set
            {
                SetValue(AddCommandProperty, value);
            }
        }

        /// <summary>
        /// Each non-null assignment adds another Ctrl+N binding. Earlier bindings are not removed,
        /// and assigning null returns early and leaves them in place.
        /// </summary>
        private static void AddCommandPropertyChangedCallback(
            DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                return;
            }
            (sender as RMDataGrid).InputBindings.Add(new KeyBinding((ICommand)e.NewValue, Key.N, ModifierKeys.Control));
        }

        /// <summary>
        /// Gets or sets the delete command.
        /// </summary>
        /// <value>
        /// The delete command.
        /// </value>
        public ICommand DeleteCommand
        {
            get { return GetValue(DeleteCommandProperty) as ICommand; }
            set
            {
                SetValue(DeleteCommandProperty, value);
            }
        }

        /// <summary>
        /// Binds the Delete key with no modifier, accumulating the same way as the AddCommand
        /// binding.
        /// </summary>
        private static void DeleteCommandPropertyChangedCallback(
            DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                return;
            }
            (sender as RMDataGrid).InputBindings.Add(new KeyBinding((ICommand)e.NewValue, new KeyGesture(Key.Delete)));
        }

        /// <summary>
        /// Gets or sets the edit command.
        /// </summary>
        /// <value>
        /// The edit command.
        /// </value>
        public ICommand EditCommand
        {
            get { return GetValue(EditCommandProperty) as ICommand; }
            set
            {
                SetValue(EditCommandProperty, value);
            }
        }

        /// <summary>
        /// Binds Ctrl+E; each non-null assignment adds one more binding.
        /// </summary>
        private static void EditCommandPropertyChangedCallback(
            DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                return;
            }
            (sender as RMDataGrid).InputBindings.Add(new KeyBinding((ICommand)e.NewValue, Key.E, ModifierKeys.Control));
        }

        /// <summary>
        /// Gets or sets the import command.
        /// </summary>
        /// <value>
        /// The import command.
        /// </value>
        public DelegateCommand ImportCommand
        {
            get { return GetValue(ImportCommandProperty) as DelegateCommand; }
            set
            {
                SetValue(ImportCommandProperty, value);
            }
        }

        /// <summary>
        /// Binds Ctrl+Shift+V; each non-null assignment adds one more binding.
        /// </summary>
        private static void ImportCommandPropertyChangedCallback(
            DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            if(e.NewValue == null)
            {
                return;
            }
            (sender as RMDataGrid).InputBindings.Add(new KeyBinding((ICommand)e.NewValue, Key.V, ModifierKeys.Control | ModifierKeys.Shift));
        }

        /// <summary>
        /// Gets or sets the import data command property.
        /// </summary>
        public DelegateCommand ImportDataCommand
        {
            get { return GetValue(ImportDataCommandProperty) as DelegateCommand; }
            set
            {
                SetValue(ImportDataCommandProperty, value);
            }
        }

        /// <summary>
        /// Binds Ctrl+Shift+L; each non-null assignment adds one more binding.
        /// </summary>
        private static void ImportDataCommandPropertyChangedCallback(
            DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                return;
            }
            (sender as RMDataGrid).InputBindings.Add(new KeyBinding((ICommand)e.NewValue, Key.L, ModifierKeys.Control | ModifierKeys.Shift));
        }

        public DelegateCommand<object[]> SearchCommand
        {
            get { return GetValue(SearchCommandProperty) as DelegateCommand<object[]>; }
            set
            {
                SetValue(SearchCommandProperty, value);
            }
        }

        /// <summary>
        /// Works only on FieldLayouts[0]. Any exception, such as from an empty FieldLayouts
        /// collection or a name that does not resolve, is caught and dropped, so the call then
        /// changes nothing.
        /// </summary>
        public void HideColumn(string colName)
        {
            try
            {
                this.FieldLayouts[0].Fields[colName].Visibility = Visibility.Collapsed;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Removes the field from the first layout instead of collapsing it; failures are caught
        /// and dropped the same way as in HideColumn.
        /// </summary>
        public void RemoveColumn(string colName)
        {
            try
            {
                Field field = this.FieldLayouts[0].Fields[colName];
                this.FieldLayouts[0].Fields.Remove(field);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Looks up the link button first and the box second. If either is missing, nothing is
        /// attached and the next RequestBringIntoView tries again. Each lookup returns the first
        /// match of a depth-first walk, so an earlier RMLinkButton or RMTextBox elsewhere in the
        /// grid's tree would be picked instead.
        /// </summary>
        private void SetSearchControlEvent()
        {
            if (_rmTextBox == null)
            {
                RMLinkButton rmLinkButton = FindChild<RMLinkButton>(this);
                if (rmLinkButton == null)
                {
                    return;
                }
                _rmTextBox = FindChild<RMTextBox>(this);
                if (_rmTextBox == null)
                {
                    return;
                }

                _rmTextBox.KeyDown += (theSender, args) =>
                    {
                        // Enter runs the search and is marked handled, so the routed KeyDown stops
                        // bubbling to the grid's own handlers.
                        if (args.Key == Key.Return)
                        {
                            ExecuteSearchCmd();
                            args.Handled = true;
                        }
                    };

                // A click on the link button runs the same search as Enter.
                rmLinkButton.Click += (senderX, eX) =>
                {
                    ExecuteSearchCmd();
                };               
            }
        }

        /// <summary>
        /// Returns without doing anything when SearchCommand is null; CanExecute is not checked
        /// before Execute.
        /// </summary>
        private void ExecuteSearchCmd()
        {
            if (SearchCommand != null)
            {
                // Commits the active record's pending edit first, so the DataSource passed on
                // reflects a cell edit still in progress.
                this.ExecuteCommand(DataPresenterCommands.CommitChangesToActiveRecord);
                // The command receives a two-element array: index 0 is the search text and index 1
                // is the grid's DataSource, for example { "abc", list }.
                var param = new object[] { _rmTextBox.Text, this.DataSource };
                SearchCommand.Execute(param);
            }
        }

        /// <summary>
        /// Pre-order depth-first search. Each child is tested before its own descendants, and
        /// children are visited in index order. For grid → [border → textbox, button], searching
        /// for a button visits border, then textbox, then button. A null input or no match gives
        /// null.
        /// </summary>
        private static T FindChild<T>(DependencyObject dependencyObject)
            where T : DependencyObject
        {
            if(dependencyObject != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(dependencyObject); i++)
                {
                        DependencyObject child = VisualTreeHelper.GetChild(dependencyObject, i);
                        if (child != null && child is T)
                
                    return (T)child;
            
                    T childOfChild = FindChild<T>(child);
                    if (childOfChild != null)
                        return childOfChild;
         
                }
            }
            return null;
        }
    }
}
