// Stand-in for Telerik's RadSlideView: shows one item of ItemsSource at a time (its view made from
// ItemTemplate), with a row of indicators (the selected one in SelectedIndicatorColor) and optional
// previous/next buttons; a swipe or a button moves SelectedIndex.
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    public class RadSlideView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RadSlideView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((RadSlideView)bindable).OnItemsSourceChanged((IEnumerable)oldValue, (IEnumerable)newValue));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RadSlideView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((RadSlideView)bindable).ShowSelected());

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(RadSlideView), 0, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((RadSlideView)bindable).ShowSelected());

        public static readonly BindableProperty IndicatorColorProperty =
            BindableProperty.Create(nameof(IndicatorColor), typeof(Color), typeof(RadSlideView), Color.Gray,
                propertyChanged: (bindable, oldValue, newValue) => ((RadSlideView)bindable).UpdateIndicators());

        public static readonly BindableProperty SelectedIndicatorColorProperty =
            BindableProperty.Create(nameof(SelectedIndicatorColor), typeof(Color), typeof(RadSlideView), Color.Black,
                propertyChanged: (bindable, oldValue, newValue) => ((RadSlideView)bindable).UpdateIndicators());

        public static readonly BindableProperty ShowIndicatorsProperty =
            BindableProperty.Create(nameof(ShowIndicators), typeof(bool), typeof(RadSlideView), true,
                propertyChanged: (bindable, oldValue, newValue) => ((RadSlideView)bindable).UpdateIndicators());

        public static readonly BindableProperty ShowButtonsProperty =
            BindableProperty.Create(nameof(ShowButtons), typeof(bool), typeof(RadSlideView), true,
                propertyChanged: (bindable, oldValue, newValue) => ((RadSlideView)bindable).UpdateButtons());

        private readonly ContentView _slide = new ContentView();
        private readonly StackLayout _indicators = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center };
        private readonly Button _previous = new Button { Text = "<", HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center };
        private readonly Button _next = new Button { Text = ">", HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };

        public RadSlideView()
        {
            _previous.Clicked += (sender, e) => MoveBy(-1);
            _next.Clicked += (sender, e) => MoveBy(1);

            var swipeLeft = new SwipeGestureRecognizer { Direction = SwipeDirection.Left };
            swipeLeft.Swiped += (sender, e) => MoveBy(1);
            var swipeRight = new SwipeGestureRecognizer { Direction = SwipeDirection.Right };
            swipeRight.Swiped += (sender, e) => MoveBy(-1);
            _slide.GestureRecognizers.Add(swipeLeft);
            _slide.GestureRecognizers.Add(swipeRight);

            var root = new Grid { RowSpacing = 0 };
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.Children.Add(_slide, 0, 0);
            root.Children.Add(_previous, 0, 0);
            root.Children.Add(_next, 0, 0);
            root.Children.Add(_indicators, 0, 1);
            Content = root;
            UpdateButtons();
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public Color IndicatorColor
        {
            get => (Color)GetValue(IndicatorColorProperty);
            set => SetValue(IndicatorColorProperty, value);
        }

        public Color SelectedIndicatorColor
        {
            get => (Color)GetValue(SelectedIndicatorColorProperty);
            set => SetValue(SelectedIndicatorColorProperty, value);
        }

        public bool ShowIndicators
        {
            get => (bool)GetValue(ShowIndicatorsProperty);
            set => SetValue(ShowIndicatorsProperty, value);
        }

        public bool ShowButtons
        {
            get => (bool)GetValue(ShowButtonsProperty);
            set => SetValue(ShowButtonsProperty, value);
        }

        /// <summary>
        /// An ItemsSource that does not implement IList, such as a LINQ query or another plain
        /// IEnumerable, gives no slide, no indicators and no next button in this stub, unlike
        /// Telerik's RadSlideView, which takes any IEnumerable.
        /// </summary>
        private IList Items => ItemsSource as IList ?? new ArrayList();

        private void OnItemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            if (oldItems is INotifyCollectionChanged oldObservable)
            {
                oldObservable.CollectionChanged -= OnItemsChanged;
            }

            if (newItems is INotifyCollectionChanged newObservable)
            {
                newObservable.CollectionChanged += OnItemsChanged;
            }

            ShowSelected();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => ShowSelected();

        private void MoveBy(int step)
        {
            var index = SelectedIndex + step;
            if (index >= 0 && index < Items.Count)
            {
                SelectedIndex = index;
            }
        }

        private void ShowSelected()
        {
            var items = Items;
            if (ItemTemplate == null || SelectedIndex < 0 || SelectedIndex >= items.Count)
            {
                _slide.Content = null;
            }
            else
            {
                var item = items[SelectedIndex];
                var view = (View)ItemTemplate.CreateContent();
                view.BindingContext = item;
                _slide.Content = view;
            }

            UpdateIndicators();
            UpdateButtons();
        }

        private void UpdateIndicators()
        {
            _indicators.Children.Clear();
            _indicators.IsVisible = ShowIndicators;
            var count = Items.Count;
            for (var i = 0; i < count; i++)
            {
                _indicators.Children.Add(new BoxView
                {
                    WidthRequest = 8,
                    HeightRequest = 8,
                    CornerRadius = 4,
                    Color = i == SelectedIndex ? SelectedIndicatorColor : IndicatorColor
                });
            }
        }

        private void UpdateButtons()
        {
            _previous.IsVisible = ShowButtons && SelectedIndex > 0;
            _next.IsVisible = ShowButtons && SelectedIndex < Items.Count - 1;
        }
    }
}
