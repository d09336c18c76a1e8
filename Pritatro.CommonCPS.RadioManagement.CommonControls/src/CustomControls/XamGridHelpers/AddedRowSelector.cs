using System.Collections.Specialized;
using System.Windows.Data;
using Infragistics.Windows.DataPresenter;

namespace Pritatro.CommonCPS.RadioManagement.CommonControls.CustomControls.XamGridHelpers
{
    /// <summary>
    /// Selects a row added to the grid's data and brings it into view. It lives as long as the
    /// grid, through the grid's collection event.
    /// </summary>
    public class AddedRowSelector
    {
        private readonly XamDataGrid grid;

        public AddedRowSelector(XamDataGrid grid)
        {
            this.grid = grid;
            ((INotifyCollectionChanged)grid.Items).CollectionChanged += OnItemsChanged;
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null && e.NewItems.Count > 0)
            {
                object added = e.NewItems[e.NewItems.Count - 1];
                if (added == CollectionView.NewItemPlaceholder)
                {
                    return;
                }
                grid.SelectedItem = added;
                grid.ScrollIntoView(added);
            }
        }
    }
}
