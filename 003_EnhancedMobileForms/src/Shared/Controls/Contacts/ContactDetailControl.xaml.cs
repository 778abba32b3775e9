/*
 * Builds a contact card entirely in code. The header holds the full name, an optional relationship
 * line and a round edit button; below it come the address lines and the tappable phone and email
 * sections. Every data binding reads from the control's own bindable properties, while styles and
 * colors bind to GlobalResources.Current. Callers supply a ContactDto through Contact and the
 * three commands. Tapping a phone or email value invokes the matching command with that value as
 * its parameter, and the edit button invokes EditContactCommand.
 */
using System.Windows.Input;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Infrastructure;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Enhanced.Mobile.Forms.Shared.Controls;
using Enhanced.Mobile.Forms.Shared.Converters;
using AndroidButton = Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Button;
using IosVisualElement = Xamarin.Forms.PlatformConfiguration.iOSSpecific.VisualElement;

namespace Enhanced.Mobile.Forms.Shared.Controls.Contacts
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ContactDetailControl : ContentView
	{
        private Button uiEditButton;

        public ContactDetailControl()
        {
            // This is the hand-written InitializeComponent below: it creates the whole visual tree
            // and assigns Content.
            InitializeComponent();

            Resources.Add("HasStringValueConverter", new HasStringValueConverter());
            // All bindings above name their source explicitly, so the control keeps the binding
            // context of its page, which its callers' bindings (Contact="{Binding Contact}") use.
        }

        /// <summary>
        /// Bindings on paths such as "Contact.FullName" are re-evaluated when this property is set,
        /// because setting a bindable property raises PropertyChanged on the control.
        /// </summary>
        public static readonly BindableProperty ContactProperty =
            BindableProperty.Create(nameof(Contact), typeof(ContactDto), typeof(ContactDetailControl));

        public static readonly BindableProperty EditContactCommandProperty =
            BindableProperty.Create(nameof(EditContactCommand), typeof(ICommand), typeof(ContactDetailControl));

        public static readonly BindableProperty EmailTappedCommandProperty =
            BindableProperty.Create(nameof(EmailTappedCommand), typeof(ICommand), typeof(ContactDetailControl));

        public static readonly BindableProperty PhoneNumberTappedCommandProperty =
            BindableProperty.Create(nameof(PhoneNumberTappedCommand), typeof(ICommand), typeof(ContactDetailControl));

        public ContactDto Contact
        {
            get => (ContactDto)GetValue(ContactProperty);
            set => SetValue(ContactProperty, value);
        }

        public ICommand EditContactCommand
        {
            get => (ICommand)GetValue(EditContactCommandProperty);
            set => SetValue(EditContactCommandProperty, value);
        }

        public ICommand EmailTappedCommand
        {
            get => (ICommand)GetValue(EmailTappedCommandProperty);
            set => SetValue(EmailTappedCommandProperty, value);
        }

        public ICommand PhoneNumberTappedCommand
        {
            get => (ICommand)GetValue(PhoneNumberTappedCommandProperty);
            set => SetValue(PhoneNumberTappedCommandProperty, value);
        }

        /// <summary>
        /// The layout nests from the inside out. The header grid, address stack and contact stack
        /// go into a white card, which goes into a ShadowFrame whose width is bound to
        /// TabletWidthRequest, and the root grid fills the available space.
        /// </summary>
        private void InitializeComponent()
        {
            var hasStringValueConverter = new HasStringValueConverter();
            var globalResources = GlobalResources.Current;

            var headerGrid = new Grid();
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition());
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var fullNameLabel = new Label { AutomationId = "ContactFullName" };
            fullNameLabel.SetBinding(VisualElement.StyleProperty, new Binding("TitleBold", source: globalResources));
            fullNameLabel.SetBinding(Label.TextProperty, new Binding("Contact.FullName", source: this));

            var relationshipLabel = new Label();
            relationshipLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Contact.Relationship", converter: hasStringValueConverter, source: this));
            relationshipLabel.SetBinding(VisualElement.StyleProperty, new Binding("LabelRegular", source: globalResources));
            relationshipLabel.SetBinding(Label.TextProperty, new Binding("Contact.Relationship", source: this));

            var nameStack = new StackLayout();
            nameStack.Children.Add(fullNameLabel);
            nameStack.Children.Add(relationshipLabel);
            Grid.SetRow(nameStack, 0);
            Grid.SetColumn(nameStack, 0);
            headerGrid.Children.Add(nameStack);

            uiEditButton = new Button
            {
                BackgroundColor = Color.White,
                BorderWidth = 1,
                CornerRadius = 30,
                FontSize = 26,
                HeightRequest = 60,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 60
            };
            Grid.SetRow(uiEditButton, 0);
            Grid.SetRowSpan(uiEditButton, 2);
            Grid.SetColumn(uiEditButton, 1);
            uiEditButton.SetValue(AndroidButton.UseDefaultShadowProperty, true);
            uiEditButton.SetValue(IosVisualElement.IsShadowEnabledProperty, true);
            uiEditButton.SetValue(IosVisualElement.ShadowColorProperty, Color.Black);
            uiEditButton.SetValue(IosVisualElement.ShadowOpacityProperty, 0.5);
            uiEditButton.SetValue(IosVisualElement.ShadowRadiusProperty, 3d);
            uiEditButton.SetValue(IosVisualElement.ShadowOffsetProperty, new Size(0, 3));
            uiEditButton.SetBinding(Button.BorderColorProperty, new Binding("GrayChrome", source: globalResources));
            uiEditButton.SetBinding(Button.CommandProperty, new Binding("EditContactCommand", source: this));
            uiEditButton.SetBinding(VisualElement.StyleProperty, new Binding("FontAwesomeBtnSolid", source: globalResources));
            uiEditButton.SetBinding(Button.TextProperty, new Binding("Edit", source: FontAwesomeSolidCodes.Current));
            uiEditButton.SetBinding(Button.TextColorProperty, new Binding("Primary", source: globalResources));
            headerGrid.Children.Add(uiEditButton);

            var addressStack = new StackLayout { Spacing = 0 };
            addressStack.Children.Add(CreateAddressLabel("Contact.AddressLine1", hasStringValueConverter));
            addressStack.Children.Add(CreateAddressLabel("Contact.AddressLine2", hasStringValueConverter));
            addressStack.Children.Add(CreateAddressLabel("Contact.AddressLine3", hasStringValueConverter));

            var contactStack = new StackLayout { Margin = new Thickness(0, 16, 0, 0) };
            contactStack.Children.Add(CreateTappableSection("Home", "Contact.HomePhone", "PhoneNumberTappedCommand", hasStringValueConverter));
            contactStack.Children.Add(CreateTappableSection("Mobile", "Contact.Mobile", "PhoneNumberTappedCommand", hasStringValueConverter));
            contactStack.Children.Add(CreateTappableSection("Work", "Contact.WorkPhone", "PhoneNumberTappedCommand", hasStringValueConverter));
            contactStack.Children.Add(CreateTappableSection("Email", "Contact.Email", "EmailTappedCommand", hasStringValueConverter));

            var cardStack = new StackLayout { BackgroundColor = Color.White };
            cardStack.Children.Add(headerGrid);
            cardStack.Children.Add(addressStack);
            cardStack.Children.Add(contactStack);

            var frameStack = new StackLayout
            {
                Margin = new Thickness(10),
                BackgroundColor = Color.White
            };
            frameStack.Children.Add(cardStack);

            var shadowFrame = new ShadowFrame
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Content = frameStack
            };
            shadowFrame.SetBinding(VisualElement.WidthRequestProperty, new Binding("TabletWidthRequest", source: globalResources));

            var outerStack = new StackLayout { Spacing = 0 };
            outerStack.Children.Add(shadowFrame);

            var rootGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            rootGrid.Children.Add(outerStack);

            Content = rootGrid;
        }

        /// <summary>
        /// Returns a label that is hidden whenever HasStringValueConverter judges its path to have
        /// no value, so an empty AddressLine2 leaves no blank line.
        /// </summary>
        private Label CreateAddressLabel(string path, IValueConverter converter)
        {
            var label = new Label();
            label.SetBinding(VisualElement.IsVisibleProperty, new Binding(path, converter: converter, source: this));
            label.SetBinding(VisualElement.StyleProperty, new Binding("BodyRegular", source: GlobalResources.Current));
            label.SetBinding(Label.TextProperty, new Binding(path, source: this));
            return label;
        }

        private StackLayout CreateTappableSection(string caption, string valuePath, string commandPath, IValueConverter converter)
        {
            var section = new StackLayout { Spacing = 0 };
            // Visibility is set on the whole section, so the caption hides with its value: an
            // empty Contact.WorkPhone hides the "Work" caption too.
            section.SetBinding(VisualElement.IsVisibleProperty, new Binding(valuePath, converter: converter, source: this));

            var captionLabel = new Label { Text = caption };
            captionLabel.SetBinding(VisualElement.StyleProperty, new Binding("LabelRegular", source: GlobalResources.Current));
            section.Children.Add(captionLabel);

            var valueLabel = new Label();
            valueLabel.SetBinding(VisualElement.StyleProperty, new Binding("BodyRegular", source: GlobalResources.Current));
            valueLabel.SetBinding(Label.TextProperty, new Binding(valuePath, source: this));
            valueLabel.SetBinding(Label.TextColorProperty, new Binding("Primary", source: GlobalResources.Current));

            var tapRecognizer = new TapGestureRecognizer();
            tapRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: this));
            // The command parameter uses the same path as the label text, so tapping the mobile
            // number passes that number's string to PhoneNumberTappedCommand.
            tapRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(valuePath, source: this));
            valueLabel.GestureRecognizers.Add(tapRecognizer);

            section.Children.Add(valueLabel);
            return section;
        }
    }
}
