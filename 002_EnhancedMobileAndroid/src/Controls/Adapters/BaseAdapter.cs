/*
 * Shows a flat list of table rows in an Android RecyclerView and chooses a view holder class and
 * layout for each row from its view model type. BaseAdapterConverter turns a set of sections into
 * that flat list, putting each section's title row first and its footer row last. The adapter
 * reads the list through TypedItemsSource. GetItemViewType matches each row against a registration
 * table, OnCreateViewHolder builds the registered holder by reflection, and OnBindViewHolder hands
 * the row to the holder as its DataContext. Image rows are the one case with shared state: the
 * adapter keeps the current pager page when the holder detaches and puts it back when a holder is
 * bound again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;

using Android.Content;
using Android.Graphics;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

using DK.Ostebaronen.Droid.ViewPagerIndicator;

using Enhanced.Mobile.Android.ValueConverters;
using Enhanced.Mobile.ValueConverters;
using Enhanced.Mobile.ViewModels;
using Enhanced.Mobile.ViewModels.Obvitro;

using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Converters;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.WeakSubscription;

using NodaTime.Extensions;

using Color = Android.Graphics.Color;

namespace Enhanced.Mobile.Android.Controls.Adapters
{
    using static ViewModels.Enrol.LegendViewModel;

    /// <summary>
    /// Each registration's position in _viewModelToViewHolderTypes is used as the RecyclerView view
    /// type. Registration is therefore separate from the layout id, so several view models can
    /// share one layout and still get their own holder classes.
    /// </summary>
    public class BaseAdapter : MvxRecyclerAdapter
    {
        private readonly MvxFragment _callingFragment;
        /// <summary>
        /// Each tuple holds the view model type, the view holder type and the layout resource id.
        /// The list is filled newest first, so the registration made last sits at index 0.
        /// </summary>
        private readonly IList<Tuple<Type, Type, int>> _viewModelToViewHolderTypes = new List<Tuple<Type, Type, int>>();

        /// <summary>
        /// The fragment is kept because image rows need its Context and its ChildFragmentManager to
        /// build their pager adapter.
        /// </summary>
        public BaseAdapter(MvxFragment callingFragment)
            : base((IMvxAndroidBindingContext)callingFragment.BindingContext)
        {
            _callingFragment = callingFragment;
            RegisterTypes();
        }

        /// <summary>
        /// This overload stores no fragment, so _callingFragment stays null and image rows have no
        /// CallingFragment.
        /// </summary>
        public BaseAdapter(IMvxBindingContext bindingContext)
            : base((IMvxAndroidBindingContext)bindingContext)
        {
            RegisterTypes();
        }

        /// <summary>
        /// The setter accepts any list. The getter casts ItemsSource back, so a source that is not
        /// an IList&lt;TableRowViewModel&gt; throws InvalidCastException on the next read.
        /// </summary>
        public IList<TableRowViewModel> TypedItemsSource
        {
            get => (IList<TableRowViewModel>)ItemsSource;
            set => ItemsSource = value;
        }

        /// <summary>
        /// One value is shared by every image row. OnViewDetachedFromWindow writes it, and
        /// OnBindViewHolder applies it to each ImagesViewHolder it binds.
        /// </summary>
        public int? CachedPagerIndex { get; set; }

        /// <summary>
        /// The order matters because RegisterType inserts at the front. For example,
        /// TableLegendRowViewModel becomes view type 0 and TableDefaultRowViewModel becomes view
        /// type 11. Four of the registrations share TemplateId.Text but use different holders.
        /// </summary>
        private void RegisterTypes()
        {
            RegisterType<TableDefaultRowViewModel, AccessorisedViewHolder>(TemplateId.DefaultRow);
            RegisterType<TableCommandRowViewModel, CommandViewHolder>(TemplateId.Command);
            RegisterType<TableValue1RowViewModel, Value1ViewHolder>(TemplateId.Value1);
            RegisterType<TableSubtitleRowViewModel, SubtitleViewHolder>(TemplateId.Subtitle);
            RegisterType<TableImagesRowViewModel, ImagesViewHolder>(TemplateId.Images);
            RegisterType<TableTextRowViewModel, TextViewHolder>(TemplateId.Text);
            RegisterType<TableHtmlTextRowViewModel, HtmlTextViewHolder>(TemplateId.Text);
            RegisterType<TableTitleRowViewModel, TitleViewHolder>(TemplateId.Text);
            RegisterType<TableFooterRowViewModel, FooterViewHolder>(TemplateId.Text);
            RegisterType<ProgressAccessoryRowViewModel, ProgressAccessoryViewHolder>(TemplateId.ProgressAccessoryRow);
            RegisterType<FilterChildViewModel, FilterChildViewHolder>(TemplateId.TextWithFontAwesomeIcon);
            RegisterType<TableLegendRowViewModel, TextAndColourViewHolder>(TemplateId.DefaultRow);
        }

        private void RegisterType<TViewModel, TViewHolder>(int templateId)
            where TViewModel : BaseViewModel
            where TViewHolder : MvxRecyclerViewHolder
        {
            // Inserting at index 0 means later registrations are tested first in GetItemViewType.
            // Because matching uses IsAssignableFrom, a subclass registered after its base class
            // is found before the base class entry.
            _viewModelToViewHolderTypes.Insert(0, Tuple.Create(typeof(TViewModel), typeof(TViewHolder), templateId));
        }

        /// <summary>
        /// The result is an index into the registration table, and OnCreateViewHolder uses the same
        /// index. Both the table and its order must stay unchanged for the adapter's lifetime.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            var rowViewModel = GetViewModel(position);
            // A null source or a null row both arrive here as null and are reported as an
            // out-of-range position.
            if (rowViewModel == null)
            {
                throw new ArgumentOutOfRangeException(nameof(position), position, null);
            }

            var viewModelType = rowViewModel.GetType();
            for (int index = 0; index < _viewModelToViewHolderTypes.Count; index++)
            {
                var tuple = _viewModelToViewHolderTypes[index];
                var type = tuple.Item1;
                // IsAssignableFrom also matches derived types, so the first assignable entry wins
                // even if a more exact entry appears later in the list.
                if (type.IsAssignableFrom(viewModelType))
                {
                    return index;
                }
            }
            // A row whose type has no registration and no registered base type throws here rather
            // than falling back to a default layout.
            throw new ArgumentOutOfRangeException(nameof(rowViewModel));
        }

        private TableRowViewModel GetViewModel(int position)
        {
            // ElementAt goes through the list's indexer. A null source gives null, and a position
            // past the end throws.
            return TypedItemsSource?.ElementAt(position);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // viewType is the index returned by GetItemViewType. Item3 is the layout to inflate
            // and Item2 is the holder class to construct.
            var tuple = _viewModelToViewHolderTypes[viewType];
            var view = BindingContext.BindingInflate(tuple.Item3, parent, false);
            // Each holder gets its own binding context built from the parent's Context, while
            // sharing this adapter's layout inflater holder.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            // Every holder class here declares a (View, IMvxAndroidBindingContext) constructor. A
            // registered holder without one makes GetConstructor return null, and this method then
            // returns null.
            return (RecyclerView.ViewHolder)tuple.Item2.GetConstructor(
                new[] { typeof(View), typeof(IMvxAndroidBindingContext) })?.Invoke(new object[] { view, bindingContext });
        }

        /// <summary>
        /// ImagesViewHolder and CommandViewHolder hide DataContext with 'new'. Assigning through an
        /// MvxRecyclerViewHolder reference would skip their own setter logic, so each is matched to
        /// its own type first.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is ImagesViewHolder imagesViewHolder)
            {
                // CurrentIndex and CallingFragment are set before DataContext because the
                // DataContext setter reads both when it builds the pager.
                if (CachedPagerIndex.HasValue)
                {
                    imagesViewHolder.CurrentIndex = CachedPagerIndex.Value;
                }

                imagesViewHolder.CallingFragment = _callingFragment;
                imagesViewHolder.DataContext = GetViewModel(position);
            }
            else if (holder is CommandViewHolder commandViewHolder)
            {
                commandViewHolder.DataContext = GetViewModel(position);
            }
            else
            {
                ((MvxRecyclerViewHolder)holder).DataContext = GetViewModel(position);
            }
        }

        /// <summary>
        /// Saving the page here means a recycled or rebound image row opens on the page the user
        /// last had open.
        /// </summary>
        public override void OnViewDetachedFromWindow(Java.Lang.Object holder)
        {
            var imagesViewHolder = holder as ImagesViewHolder;
            if (imagesViewHolder != null)
            {
                CachedPagerIndex = imagesViewHolder.CacheCurrentIndex();
            }

            base.OnViewDetachedFromWindow(holder);
        }

        /// <summary>
        /// A null source counts as an empty list rather than throwing.
        /// </summary>
        public override int ItemCount => TypedItemsSource?.Count ?? 0;

        /// <summary>
        /// Nothing is added beyond the indented title, so this holder shows just the Text bound by
        /// DefaultViewHolder.
        /// </summary>
        private class TextViewHolder : DefaultViewHolder
        {
            public TextViewHolder(View view, IMvxAndroidBindingContext context)
                : base(view, context)
            {
                ((ViewGroup.MarginLayoutParams)((LinearLayout.LayoutParams)TextView.LayoutParameters)).LeftMargin = 15;

            }
        }

        /// <summary>
        /// This derives from BaseViewHolder, not DefaultViewHolder, so the plain ParagraphConverter
        /// binding is never made and TextFormatted is the only text binding.
        /// </summary>
        private class HtmlTextViewHolder : BaseViewHolder
        {
            public HtmlTextViewHolder(View view, IMvxAndroidBindingContext context)
                : base(view, context)
            {
                var htmlTextConverter = new HtmlTextConverter();

                var textView = view.FindViewById<TextView>(Resource.Id.TitleTextView); 
                ((ViewGroup.MarginLayoutParams)((LinearLayout.LayoutParams)textView.LayoutParameters)).LeftMargin = 15;

                this.CreateBindingSet<HtmlTextViewHolder, TableHtmlTextRowViewModel>()
                    .Bind(textView)
                    .For(x => x.TextFormatted)
                    .To(vm => vm.Text)
                    .WithConversion(htmlTextConverter)
                    .Apply();
            }
        }

        /// <summary>
        /// Title and footer rows share the Text layout with TextViewHolder. Only the typeface style
        /// and the outer margin of 35 raw pixels set them apart.
        /// </summary>
        private class TitleViewHolder : DefaultViewHolder
        {
            public TitleViewHolder(View view, IMvxAndroidBindingContext context)
                : base(view, context)
            {
                TextView.SetTypeface(null, TypefaceStyle.Bold);
                ((ViewGroup.MarginLayoutParams)view.LayoutParameters).TopMargin = 35;
            }
        }

        private class FooterViewHolder : DefaultViewHolder
        {
            public FooterViewHolder(View view, IMvxAndroidBindingContext context)
                : base(view, context)
            {
                TextView.SetTypeface(null, TypefaceStyle.Italic);
                ((ViewGroup.MarginLayoutParams)view.LayoutParameters).BottomMargin = 35;
            }
        }

        /// <summary>
        /// A ViewPager of images with a circle page indicator. Tapping the pager runs the row's
        /// ShowImageCommand with the image on the current page.
        /// </summary>
        internal class ImagesViewHolder : MvxRecyclerViewHolder
        {
            private readonly ViewPager _pager;
            private readonly CirclePageIndicator _indicator;
            private ImagePagerAdapter _adapter;

            public ImagesViewHolder(View view, IMvxAndroidBindingContext context)
                : base(view, context)
            {
                // Zero is the start page until the adapter copies CachedPagerIndex in before
                // binding.
                CurrentIndex = 0;
                _pager = GetImagePager(view);

                _indicator = view.FindViewById<CirclePageIndicator>(Resource.Id.ImagePagerIndicator);
                _indicator.FillColor = Color.White;
                _indicator.PageColor = Color.Black;
                _indicator.Radius = 20;
                _pager.SetPageTransformer(false, new WheelPageTransformer());

                // ClickCommand is bound to the view model's ShowImageCommand and is read by the
                // pager click handler set up in DataContext.
                this.CreateBindingSet<ImagesViewHolder, TableImagesRowViewModel>()
                    .Bind(this).For(vh => vh.ClickCommand).To(vm => vm.ImagesViewModel.ShowImageCommand)
                    .Apply();
            }

            public ICommand ClickCommand { get; set; }

            public Fragment CallingFragment { private get; set; }

            public int CurrentIndex { get; set; }

            /// <summary>
            /// This casts DataContext, so it throws if the holder is bound to anything other than a
            /// TableImagesRowViewModel.
            /// </summary>
            private ImagesViewModel ImagesViewModel => ((TableImagesRowViewModel)DataContext).ImagesViewModel;

            public new object DataContext
            {
                get => base.DataContext;
                // Only the first assignment builds the pager adapter, sets the start page, adds
                // the click handler and attaches the indicator. Later assignments, for example
                // after recycling, change only base.DataContext and leave the pager as it was.
                set
                {
                    base.DataContext = value;

                    if (_adapter != null)
                    {
                        return;
                    }

                    // Null entries are left out of the images passed to the pager adapter.
                    _adapter = new ImagePagerAdapter(CallingFragment.Context, CallingFragment.ChildFragmentManager,
                        ImagesViewModel.ImageViewModels.Where(x => x != null));

                    _pager.Adapter = _adapter.Adapter;
                    _pager.CurrentItem = CurrentIndex;

                    // The handler reads ImagesViewModel each time it fires, so it uses whatever
                    // DataContext the holder has when the tap happens.
                    _pager.Click += (s, o) =>
                    {
                        if (ImagesViewModel != null && ImagesViewModel.ImageViewModels.Any())
                        {
                            ClickCommand.Execute(ImagesViewModel.ImageViewModels[_pager.CurrentItem]);
                        }
                    };
                    // The indicator is attached only after the pager has an adapter, so that it
                    // can read the page count.
                    _indicator.SetViewPager(_pager);
                }
            }

            /// <summary>
            /// Stores the pager's page in CurrentIndex as well as returning it, so the holder and
            /// the adapter's cache hold the same value.
            /// </summary>
            public int CacheCurrentIndex()
            {
                CurrentIndex = _pager.CurrentItem;
                return CurrentIndex;
            }

            /// <summary>
            /// Public and static so that other code can find the image pager from a view by its
            /// resource id.
            /// </summary>
            public static ViewPager GetImagePager(View view)
            {
                return view.FindViewById<ViewPager>(Resource.Id.ImagePager);
            }
        }

        /// <summary>
        /// The title comes from DefaultViewHolder. This binds the second text view, passed through
        /// the same shared ParagraphConverter.
        /// </summary>
        private class SubtitleViewHolder : DefaultViewHolder
        {
            public SubtitleViewHolder(View view, IMvxAndroidBindingContext context)
                : base(view, context)
            {
                var textView = view.FindViewById<TextView>(Resource.Id.SubtitleTextView);

                this.CreateBindingSet<SubtitleViewHolder, TableSubtitleRowViewModel>()
                    .Bind(textView)
                    .To(vm => vm.Subtitle)
                    .WithConversion(ParagraphConverter)
                    .Apply();
            }
        }

        private class Value1ViewHolder : DefaultViewHolder
        {
            public Value1ViewHolder(View view, IMvxAndroidBindingContext context)
                : base(view, context)
            {
                var valueTextView = view.FindViewById<TextView>(Resource.Id.Value1TextView);

                // The value passes through ManualEllipsizeConverter built with 25, and the view's
                // Context is the converter parameter.
                this.CreateBindingSet<Value1ViewHolder, TableValue1RowViewModel>()
                    .Bind(valueTextView).To(vm => vm.Value).WithConversion(new ManualEllipsizeConverter(25), valueTextView.Context)
                    .Apply();
            }
        }

        private sealed class FilterChildViewHolder : DefaultViewHolder
        {
            public FilterChildViewHolder(View view, IMvxAndroidBindingContext context)
                : base(view, context)
            {
                var iconTextView = view.FindViewById<TextView>(Resource.Id.IconTextView);
                var switchView = view.FindViewById<SwitchCompat>(Resource.Id.SwitchView);

                // The icon text is set once to the FontAwesome child glyph, while its colour
                // follows the row's Gender through GenderColorConverter.
                FontAwesomeManager.Awesomify(iconTextView, FontAwesome.Child);

                this.CreateBindingSet<FilterChildViewHolder, FilterChildViewModel>()
                    .Bind(switchView).For(sw => sw.Checked).To(vm => vm.Filtered)
                    .Bind(switchView).For(sw => sw.Enabled).To(vm => vm.CanSetFiltered)
                    .Bind(iconTextView).For("TextColor").To(vm => vm.Gender).WithConversion(new GenderColorConverter(), null)
                    .Apply();
            }
        }

        /// <summary>
        /// A command row shows a progress bar in place of its text while the row's command cannot
        /// execute.
        /// </summary>
        private class CommandViewHolder : DefaultViewHolder
        {
            private readonly ProgressBar _progressBar;
            private IDisposable _canExecuteSubscription;

            public CommandViewHolder(View view, IMvxAndroidBindingContext context)
                : base(view, context)
            {
                _progressBar = view.FindViewById<ProgressBar>(Resource.Id.ProgressBar);
                var converter = new FormsColorToAndroidColorConverter();

                // The fallbacks, white background and gray text, are used when the bound colours
                // cannot be converted.
                this.CreateBindingSet<CommandViewHolder, TableCommandRowViewModel>()
                    .Bind(view).For("BackgroundColor").To(vm => vm.BackgroundColor).WithConversion(converter).WithFallback(new Color((int)Color.White))
                    .Bind(TextView).For("TextColor").To(vm => vm.TextColor).WithConversion(converter).WithFallback(new Color((int)Color.Gray))
                    .Apply();
            }

            public new object DataContext
            {
                get => base.DataContext;
                // Holders are recycled across rows, so the previous row's command subscription is
                // disposed before a new one is made. Otherwise the old command would keep toggling
                // this holder's views.
                set
                {
                    base.DataContext = value;

                    _canExecuteSubscription?.Dispose();
                    _canExecuteSubscription = null;

                    // Rows that are not TableCommandRowViewModel, or that have no SelectedCommand,
                    // keep no subscription and leave visibility as it was.
                    if ((base.DataContext as TableCommandRowViewModel)?.SelectedCommand != null)
                    {
                        // A weak subscription keeps the command from holding this holder alive
                        // through the event handler.
                        _canExecuteSubscription = ((TableRowViewModel)base.DataContext).SelectedCommand.WeakSubscribe(TableCommandRowViewModelOnCanExecuteChanged);
                        // The handler is called once at once, so the views show the command's
                        // current state before any CanExecuteChanged event is raised.
                        TableCommandRowViewModelOnCanExecuteChanged(((TableRowViewModel)base.DataContext).SelectedCommand, EventArgs.Empty);
                    }
                }
            }

            /// <summary>
            /// Visibility follows the command: set at bind time and again whenever the command
            /// raises CanExecuteChanged. Invisible rather than Gone keeps the row's size steady
            /// while the two views swap.
            /// </summary>
            private void TableCommandRowViewModelOnCanExecuteChanged(object sender, EventArgs eventArgs)
            {
                if (((ICommand)sender).CanExecute(null))
                {
                    _progressBar.Visibility = ViewStates.Invisible;
                    TextView.Visibility = ViewStates.Visible;
                }
                else
                {
                    _progressBar.Visibility = ViewStates.Visible;
                    TextView.Visibility = ViewStates.Invisible;
                }
            }

            /// <summary>
            /// Disposing the subscription here stops a command that outlives the holder from
            /// calling back into views that have been disposed.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    _canExecuteSubscription?.Dispose();
                    _canExecuteSubscription = null;
                }

                base.Dispose(disposing);
            }
        }


        /// <summary>
        /// An accessorised row whose progress bar and icon are both driven by the same
        /// CanSelectedCommand flag.
        /// </summary>
        private class ProgressAccessoryViewHolder : AccessorisedViewHolder
        {
            public ProgressAccessoryViewHolder(View view, IMvxAndroidBindingContext context)
                : base(view, context)
            {
                var progressBar = view.FindViewById<ProgressBar>(Resource.Id.pb_progress);
                var converter = new BoolVisibilityConverter();

                this.CreateBindingSet<ProgressAccessoryViewHolder, ProgressAccessoryRowViewModel>()
                    .Bind(progressBar).For(tv => tv.Visibility).To(vm => vm.CanSelectedCommand).WithConversion(converter)
                    .Bind(Icon).For(tv => tv.Visibility).To(vm => vm.CanSelectedCommand).WithConversion(converter, true)
                    .Apply();
            }
        }

        /// <summary>
        /// A default row with a trailing FontAwesome icon chosen from the row's AccessoryType by
        /// AccessoryIndicatorConverter, a pressed-state background and the standard padding.
        /// </summary>
        private class AccessorisedViewHolder : DefaultViewHolder
        {
            protected readonly TextView Icon;

            public AccessorisedViewHolder(View view, IMvxAndroidBindingContext context)
                : base(view, context)
            {
                Icon = view.FindViewById<TextView>(Resource.Id.IconTextView);
                // The solid FontAwesome font is set here so that the glyph text produced by the
                // converter draws as an icon.
                Icon.SetTypeface(FontAwesomeManager.AwesomeFontSolid, TypefaceStyle.Normal);

                var converter = new AccessoryIndicatorConverter();
                this.CreateBindingSet<DefaultViewHolder, TableDefaultRowViewModel>()
                    .Bind(Icon)
                        .To(vm => vm.AccessoryType)
                        .WithConversion(converter)
                    .Apply();

                view.SetBackgroundResource(Resource.Drawable.GrayPressedShape);

                SetStandardLayoutPadding(view);
            }
        }

        /// <summary>
        /// A legend row whose icon view is an 80 by 80 raw-pixel swatch filled with the row's
        /// Color, on a background that does not show a pressed state.
        /// </summary>
        private class TextAndColourViewHolder : DefaultViewHolder
        {
            /// <summary>
            /// A single converter is shared by all instances through this static field.
            /// </summary>
            private static readonly FormsColorToAndroidColorConverter ColourConverter = new FormsColorToAndroidColorConverter();

            public TextAndColourViewHolder(View view, IMvxAndroidBindingContext context)
                : base(view, context)
            {
                var iconTextView = view.FindViewById<TextView>(Resource.Id.IconTextView);
                var layoutParams = iconTextView.LayoutParameters;
                layoutParams.Height = 80;
                layoutParams.Width = 80;

                this.CreateBindingSet<TextAndColourViewHolder, TableLegendRowViewModel>()
                    .Bind(iconTextView).For("BackgroundColor").To(vm => vm.Color).WithConversion(ColourConverter)
                    .Apply();

                view.SetBackgroundResource(Resource.Drawable.list_item_unselectable);

                SetStandardLayoutPadding(view);
            }
        }

        /// <summary>
        /// The shared base for text rows. It finds TitleTextView and binds it to the row's Text
        /// through ParagraphConverter.
        /// </summary>
        private abstract class DefaultViewHolder : BaseViewHolder
        {
            /// <summary>
            /// A single ParagraphConverter is shared by all derived holders through this static
            /// field, including the SubtitleViewHolder binding.
            /// </summary>
            protected static readonly ParagraphConverter ParagraphConverter = new ParagraphConverter();

            protected readonly TextView TextView;

            protected DefaultViewHolder(View view, IMvxAndroidBindingContext context)
                : base(view, context)
            {
                // Every layout used by a DefaultViewHolder subclass must contain TitleTextView,
                // because the subclasses read TextView without a null check.
                TextView = view.FindViewById<TextView>(Resource.Id.TitleTextView);

                this.CreateBindingSet<DefaultViewHolder, TableDefaultRowViewModel>()
                    .Bind(TextView).To(vm => vm.Text).WithConversion(ParagraphConverter)
                    .Apply();
            }

            protected static void SetStandardLayoutPadding(View view)
            {
                // GetDimension returns the resource value already converted to pixels. The cast
                // drops the fractional part, and the same value is used on all four sides.
                int padding = (int)view.Context.Resources.GetDimension(Resource.Dimension.StandardPadding);
                view.SetPadding(padding, padding, padding, padding);
            }
        }

        private abstract class BaseViewHolder : MvxRecyclerViewHolder
        {
            protected BaseViewHolder(View view, IMvxAndroidBindingContext context)
                : base(view, context)
            {
                // The binding set is typed to TableRowViewModel and applied with no bindings in
                // it.
                this.CreateBindingSet<BaseViewHolder, TableRowViewModel>().Apply();
            }

            /// <summary>
            /// A tap runs the row's SelectedCommand, if the row has one, with a null parameter, and
            /// then passes the click on to the base handler.
            /// </summary>
            protected override void OnItemViewClick(object sender, EventArgs e)
            {
                if (DataContext is TableRowViewModel rowViewModel)
                {
                    rowViewModel.SelectedCommand?.Execute(null);
                }

                base.OnItemViewClick(sender, e);
            }
        }

        /// <summary>
        /// Flattens sections into the row list that TypedItemsSource expects. ToList makes the
        /// result an indexable list with a known Count for the adapter.
        /// </summary>
        public class BaseAdapterConverter : MvxValueConverter<IEnumerable<TableSectionViewModel>, IList<TableRowViewModel>>
        {
            protected override IList<TableRowViewModel> Convert(IEnumerable<TableSectionViewModel> value, Type targetType, object parameter, CultureInfo culture)
            {
                return GetRows(value).ToList();
            }

            /// <summary>
            /// For example, section A with a title and rows R1 and R2 but no footer, followed by
            /// section B with row R3 and a footer, gives [A title, R1, R2, R3, B footer]. A null
            /// input gives an empty list.
            /// </summary>
            private static IEnumerable<TableRowViewModel> GetRows(IEnumerable<TableSectionViewModel> sections)
            {
                if (sections == null)
                {
                    yield break;
                }

                foreach (var section in sections)
                {
                    // A section with no title or no footer simply adds nothing for it, so sections
                    // without them add only their rows.
                    var titleViewModel = section.GetTitleRowViewModel();
                    if (titleViewModel != null)
                    {
                        yield return titleViewModel;
                    }

                    foreach (var rowViewModel in section.TableRowViewModels)
                    {
                        yield return rowViewModel;
                    }

                    var footerViewModel = section.GetFooterRowViewModel();
                    if (footerViewModel != null)
                    {
                        yield return footerViewModel;
                    }
                }
            }
        }
    }
}
