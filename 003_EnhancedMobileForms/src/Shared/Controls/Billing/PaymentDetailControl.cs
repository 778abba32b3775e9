/*
 * Builds the whole card in code once. Every data binding is left relative, so it resolves against
 * whatever binding context the control inherits; only styles and the width bind to the
 * GlobalResources.Current instance. The card stacks four blocks: the error, the details with the
 * update button, the set-up button and the not-set-up message. Each block shows or hides on its
 * own binding, so which blocks appear together depends entirely on the view model's values.
 * CreateField pairs a fixed caption with a value label bound to a dotted path into PaymentDetails.
 */
using Enhanced.Mobile.Forms.Shared.Converters;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.Controls.Billing
{
    /// <summary>
    /// A family's direct-debit details at one centre, bound to the slide's BillingDetailViewModel:
    /// the payment method and account with an update button once set up, otherwise a set-up button
    /// (or the message why it cannot be set up); a failed load shows its error instead.
    /// </summary>
    public class PaymentDetailControl : ContentView
    {
        public PaymentDetailControl()
        {
            var globalResources = GlobalResources.Current;
            var hasStringValueConverter = new HasStringValueConverter();

            var errorControl = new ErrorControl();
            errorControl.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasError"));
            errorControl.SetBinding(ErrorControl.ErrorMessageProperty, new Binding("ErrorMessage"));
            errorControl.SetBinding(ErrorControl.TryAgainCommandProperty, new Binding("TryAgainCommand"));
            // The retry button's visibility is derived from TryAgainCommand through
            // HasCommandConverter, not from a separate flag.
            errorControl.SetBinding(ErrorControl.IsTryAgainVisibleProperty, new Binding("TryAgainCommand", converter: new HasCommandConverter()));

            var details = new StackLayout { Spacing = 8 };
            details.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasPaymentDetails"));
            details.Children.Add(CreateField("Payment method", "PaymentDetails.PaymentMethod"));
            details.Children.Add(CreateField("Account name", "PaymentDetails.AccountName"));
            details.Children.Add(CreateField("Account number", "PaymentDetails.AccountNumber"));
            var updateButton = new Button { Text = "Update payment details", Margin = new Thickness(0, 8, 0, 0) };
            updateButton.SetBinding(Button.CommandProperty, new Binding("UpdatePaymentDetailsCommand"));
            updateButton.SetBinding(VisualElement.StyleProperty, new Binding("SecondaryBtnRegular", source: globalResources));
            details.Children.Add(updateButton);

            var setUpButton = new Button { Text = "Set up direct debit" };
            setUpButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanSetUpDirectDebit"));
            setUpButton.SetBinding(Button.CommandProperty, new Binding("SetUpDirectDebitCommand"));
            setUpButton.SetBinding(VisualElement.StyleProperty, new Binding("PrimaryBtnRegular", source: globalResources));

            var notSetUpLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            notSetUpLabel.SetBinding(Label.TextProperty, new Binding("NotSetUpMessage"));
            // Visibility is derived from the message text itself through HasStringValueConverter,
            // so hiding the label needs no extra view model property.
            notSetUpLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("NotSetUpMessage", converter: hasStringValueConverter));
            notSetUpLabel.SetBinding(VisualElement.StyleProperty, new Binding("BodyRegular", source: globalResources));

            var card = new StackLayout { Padding = new Thickness(8), Spacing = 16 };
            card.Children.Add(errorControl);
            card.Children.Add(details);
            card.Children.Add(setUpButton);
            card.Children.Add(notSetUpLabel);

            var frame = new ShadowFrame { Margin = new Thickness(16, 8), Content = card };
            // Width comes from TabletWidthRequest on the global resources, so the card is sized by
            // that shared value and not by this control.
            frame.SetBinding(VisualElement.WidthRequestProperty, new Binding("TabletWidthRequest", source: globalResources));
            Content = frame;
        }

        /// <summary>
        /// Returns a caption above a value with no spacing between them; valuePath resolves against
        /// the field's inherited binding context, for example "PaymentDetails.AccountName" on the
        /// card's view model.
        /// </summary>
        private static View CreateField(string caption, string valuePath)
        {
            var captionLabel = new Label { Text = caption };
            captionLabel.SetBinding(VisualElement.StyleProperty, new Binding("LabelRegular", source: GlobalResources.Current));
            var valueLabel = new Label();
            valueLabel.SetBinding(Label.TextProperty, new Binding(valuePath));
            valueLabel.SetBinding(VisualElement.StyleProperty, new Binding("BodyBold", source: GlobalResources.Current));

            var field = new StackLayout { Spacing = 0 };
            field.Children.Add(captionLabel);
            field.Children.Add(valueLabel);
            return field;
        }
    }
}
