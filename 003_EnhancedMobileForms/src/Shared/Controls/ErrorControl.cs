/*
 * Every inner binding uses this control as its source, so a parent sets ErrorMessage,
 * TryAgainCommand and IsTryAgainVisible on the control and the label and button follow them.
 * Colours and styles come from GlobalResources.Current. IsTryAgainVisible defaults to false, so
 * the button stays hidden until that property is set, whether or not a command is present.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.Controls
{
    /// <summary>
    /// An error message with an optional "Try again" button that runs TryAgainCommand.
    /// </summary>
    public class ErrorControl : ContentView
    {
        public static readonly BindableProperty ErrorMessageProperty =
            BindableProperty.Create(nameof(ErrorMessage), typeof(string), typeof(ErrorControl));

        public static readonly BindableProperty IsTryAgainVisibleProperty =
            BindableProperty.Create(nameof(IsTryAgainVisible), typeof(bool), typeof(ErrorControl), false);

        public static readonly BindableProperty TryAgainCommandProperty =
            BindableProperty.Create(nameof(TryAgainCommand), typeof(ICommand), typeof(ErrorControl));

        public ErrorControl()
        {
            var globalResources = GlobalResources.Current;

            var messageLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            // The source is this control, not the inherited binding context, so the label shows
            // ErrorMessage whatever view model the page supplies.
            messageLabel.SetBinding(Label.TextProperty, new Binding(nameof(ErrorMessage), source: this));
            messageLabel.SetBinding(VisualElement.StyleProperty, new Binding("BodyRegular", source: globalResources));
            messageLabel.SetBinding(Label.TextColorProperty, new Binding("DangerOnLight", source: globalResources));

            var tryAgainButton = new Button { Text = "Try again", HorizontalOptions = LayoutOptions.Center, WidthRequest = 200 };
            tryAgainButton.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(IsTryAgainVisible), source: this));
            // With no TryAgainCommand the button has no command, so tapping it does nothing even
            // when IsTryAgainVisible is true.
            tryAgainButton.SetBinding(Button.CommandProperty, new Binding(nameof(TryAgainCommand), source: this));
            tryAgainButton.SetBinding(VisualElement.StyleProperty, new Binding("PrimaryBtnRegular", source: globalResources));

            // Centred vertically so the message sits in the middle when the control covers a
            // larger area.
            var stack = new StackLayout { Padding = new Thickness(16), Spacing = 16, VerticalOptions = LayoutOptions.Center };
            stack.Children.Add(messageLabel);
            stack.Children.Add(tryAgainButton);
            Content = stack;
        }

        public string ErrorMessage
        {
            get => (string)GetValue(ErrorMessageProperty);
            set => SetValue(ErrorMessageProperty, value);
        }

        public bool IsTryAgainVisible
        {
            get => (bool)GetValue(IsTryAgainVisibleProperty);
            set => SetValue(IsTryAgainVisibleProperty, value);
        }

        public ICommand TryAgainCommand
        {
            get => (ICommand)GetValue(TryAgainCommandProperty);
            set => SetValue(TryAgainCommandProperty, value);
        }
    }
}
