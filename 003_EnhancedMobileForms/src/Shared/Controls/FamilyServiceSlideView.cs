/*
 * FamilyServices is typed as object and is read only through binding paths (ItemsSource, HasError,
 * ErrorMessage, TryAgainCommand, IsLoading), so any object with those members works. The slide
 * view, the error control and the spinner share one grid cell, and later children draw on top, so
 * the error hides the slides and the spinner sits above both. SelectedSlideIndex is two-way bound
 * to the slide view's SelectedIndex. Every change to it, from swiping or from a binding, goes
 * through OnSlideChanged, which looks up the item and runs the command.
 */
using System.Collections;
using System.Windows.Input;
using Enhanced.Mobile.Forms.Shared.Converters;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.Controls
{
    /// <summary>
    /// Slides through the family services of FamilyServices (a FamilyServiceSlideViewModel), one
    /// slide each: the family and service name over the view that ContentTemplate makes for it.
    /// While FamilyServices is loading a spinner shows, and its error (with "Try again" when it
    /// has a retry) covers the slides. When another slide is selected, SlideViewChangedCommand
    /// runs with that slide's item.
    /// </summary>
    public class FamilyServiceSlideView : ContentView
    {
        public static readonly BindableProperty FamilyServicesProperty =
            BindableProperty.Create(nameof(FamilyServices), typeof(object), typeof(FamilyServiceSlideView));

        public static readonly BindableProperty SelectedSlideIndexProperty =
            BindableProperty.Create(nameof(SelectedSlideIndex), typeof(int), typeof(FamilyServiceSlideView), 0, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((FamilyServiceSlideView)bindable).OnSlideChanged((int)newValue));

        public static readonly BindableProperty ShowIndicatorsProperty =
            BindableProperty.Create(nameof(ShowIndicators), typeof(bool), typeof(FamilyServiceSlideView), false);

        public static readonly BindableProperty SlideViewChangedCommandProperty =
            BindableProperty.Create(nameof(SlideViewChangedCommand), typeof(ICommand), typeof(FamilyServiceSlideView));

        public static readonly BindableProperty ContentTemplateProperty =
            BindableProperty.Create(nameof(ContentTemplate), typeof(DataTemplate), typeof(FamilyServiceSlideView),
                propertyChanged: (bindable, oldValue, newValue) => ((FamilyServiceSlideView)bindable).ResetSlides());

        private readonly RadSlideView _slideView;

        public FamilyServiceSlideView()
        {
            var globalResources = GlobalResources.Current;

            _slideView = new RadSlideView { Style = globalResources.SlideViewStyle };
            // The path starts at this control's FamilyServices and not at the inherited binding
            // context, so the slides follow whatever object is assigned there.
            _slideView.SetBinding(RadSlideView.ItemsSourceProperty, new Binding("FamilyServices.ItemsSource", source: this));
            _slideView.SetBinding(RadSlideView.SelectedIndexProperty, new Binding(nameof(SelectedSlideIndex), BindingMode.TwoWay, source: this));
            _slideView.SetBinding(RadSlideView.ShowIndicatorsProperty, new Binding(nameof(ShowIndicators), source: this));
            // Sets an item template before any ContentTemplate is known, giving slides with only
            // the two labels until one is set.
            ResetSlides();

            var errorControl = new ErrorControl { BackgroundColor = Color.White };
            errorControl.SetBinding(VisualElement.IsVisibleProperty, new Binding("FamilyServices.HasError", source: this));
            errorControl.SetBinding(ErrorControl.ErrorMessageProperty, new Binding("FamilyServices.ErrorMessage", source: this));
            errorControl.SetBinding(ErrorControl.TryAgainCommandProperty, new Binding("FamilyServices.TryAgainCommand", source: this));
            errorControl.SetBinding(ErrorControl.IsTryAgainVisibleProperty, new Binding("FamilyServices.TryAgainCommand", converter: new HasCommandConverter(), source: this));

            var loadingIndicator = new ActivityIndicator { IsRunning = true, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("FamilyServices.IsLoading", source: this));
            loadingIndicator.SetBinding(ActivityIndicator.ColorProperty, new Binding("Primary", source: globalResources));

            var grid = new Grid();
            grid.Children.Add(_slideView);
            grid.Children.Add(errorControl);
            grid.Children.Add(loadingIndicator);
            Content = grid;
        }

        public object FamilyServices
        {
            get => GetValue(FamilyServicesProperty);
            set => SetValue(FamilyServicesProperty, value);
        }

        public int SelectedSlideIndex
        {
            get => (int)GetValue(SelectedSlideIndexProperty);
            set => SetValue(SelectedSlideIndexProperty, value);
        }

        public bool ShowIndicators
        {
            get => (bool)GetValue(ShowIndicatorsProperty);
            set => SetValue(ShowIndicatorsProperty, value);
        }

        public ICommand SlideViewChangedCommand
        {
            get => (ICommand)GetValue(SlideViewChangedCommandProperty);
            set => SetValue(SlideViewChangedCommandProperty, value);
        }

        public DataTemplate ContentTemplate
        {
            get => (DataTemplate)GetValue(ContentTemplateProperty);
            set => SetValue(ContentTemplateProperty, value);
        }

        private void ResetSlides()
        {
            // A new DataTemplate instance replaces the old one; CreateSlide reads ContentTemplate
            // at the moment each slide is made.
            _slideView.ItemTemplate = new DataTemplate(CreateSlide);
        }

        // Each slide takes its item as binding context from the slide view.
        private View CreateSlide()
        {
            var familyLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            familyLabel.SetBinding(Label.TextProperty, new Binding("FamilyName"));
            familyLabel.SetBinding(VisualElement.StyleProperty, new Binding("SubtitleBold", source: GlobalResources.Current));
            var serviceLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            serviceLabel.SetBinding(Label.TextProperty, new Binding("ServiceName"));
            serviceLabel.SetBinding(VisualElement.StyleProperty, new Binding("LabelRegular", source: GlobalResources.Current));
            serviceLabel.SetBinding(Label.TextColorProperty, new Binding("Primary", source: GlobalResources.Current));

            // Two auto rows hold the labels, and a star row gives the templated content the rest
            // of the height.
            var slide = new Grid { RowSpacing = 0 };
            slide.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            slide.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            slide.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            slide.Children.Add(familyLabel, 0, 0);
            slide.Children.Add(serviceLabel, 0, 1);
            // ContentTemplate is inflated once per slide, so each slide gets its own content
            // instance; a null template, or one whose root is not a View, leaves the third row
            // empty.
            if (ContentTemplate?.CreateContent() is View content)
            {
                slide.Children.Add(content, 0, 2);
            }

            return slide;
        }

        private void OnSlideChanged(int index)
        {
            // Returns early when there is no slide view, when ItemsSource is not an IList, or when
            // the index is out of range, for example 3 with three items, or -1.
            var slides = _slideView?.ItemsSource as IList;
            if (slides == null || index < 0 || index >= slides.Count)
            {
                return;
            }

            var slide = slides[index];
            // The command receives the item itself, not the index; with no command, or CanExecute
            // false, the change passes silently.
            if (SlideViewChangedCommand?.CanExecute(slide) == true)
            {
                SlideViewChangedCommand.Execute(slide);
            }
        }
    }
}
