// Stand-in for Telerik's RadTabView: a row of tab headers over the content of the selected tab.
// Tapping a header selects its tab; the first tab is selected when the items are added.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    public class RadTabView : ContentView
    {
        private readonly Grid _headers = new Grid { ColumnSpacing = 0 };
        private readonly Grid _contents = new Grid();
        /// <summary>
        /// The selected tab is kept only in this private field and is set by header taps and by
        /// changes to the items, whereas Telerik's RadTabView exposes the selected tab as its
        /// public SelectedItem property.
        /// </summary>
        private TabViewItem _selectedItem;

        public RadTabView()
        {
            Items = new ObservableCollection<TabViewItem>();
            Items.CollectionChanged += OnItemsChanged;

            var root = new Grid { RowSpacing = 0 };
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            root.Children.Add(_headers, 0, 0);
            root.Children.Add(_contents, 0, 1);
            Content = root;
        }

        public ObservableCollection<TabViewItem> Items { get; }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _headers.Children.Clear();
            _headers.ColumnDefinitions.Clear();
            _contents.Children.Clear();

            for (var i = 0; i < Items.Count; i++)
            {
                var item = Items[i];
                _headers.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                if (item.Header != null)
                {
                    item.Header.Tapped = () => Select(item);
                    _headers.Children.Add(item.Header, i, 0);
                }

                if (item.Content != null)
                {
                    _contents.Children.Add(item.Content);
                }
            }

            Select(Items.Contains(_selectedItem) ? _selectedItem : (Items.Count > 0 ? Items[0] : null));
        }

        private void Select(TabViewItem selected)
        {
            _selectedItem = selected;
            foreach (var item in Items)
            {
                if (item.Header != null)
                {
                    item.Header.IsSelected = item == selected;
                }

                if (item.Content != null)
                {
                    item.Content.IsVisible = item == selected;
                }
            }
        }
    }

    // Stand-in for Telerik's TabViewItem: one tab, its header and its content.
    public class TabViewItem
    {
        public TabViewHeaderItem Header { get; set; }

        public View Content { get; set; }
    }
}
