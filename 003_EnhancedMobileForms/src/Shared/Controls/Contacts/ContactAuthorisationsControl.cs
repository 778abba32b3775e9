/*
 * Rebuilds its content from scratch each time ChildAuthorisations is assigned: the stack is
 * cleared, then one framed card per child is added, each with four rows made by
 * CreateAuthorisation. Every switch binds two-way to its flag on that child's DTO, so toggling
 * writes straight into the DTO objects the caller passed in. Its IsEnabled follows this control's
 * AllowEdit. Info buttons show nothing themselves; they fill in the shared PopupDetails model and
 * set IsOpen, and the page's popup reacts to that.
 */
using System.Collections.Generic;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Resources.Localisation;
using Enhanced.Mobile.Forms.Shared.Models;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.Controls.Contacts
{
    /// <summary>
    /// A card per child with the contact's four authorisations (emergency, collection, medical,
    /// excursion) as switches, which can be changed only when AllowEdit is set. The info button of
    /// each one opens the page's popup (PopupDetails) with its description.
    /// </summary>
    public class ContactAuthorisationsControl : ContentView
    {
        public static readonly BindableProperty AllowEditProperty =
            BindableProperty.Create(nameof(AllowEdit), typeof(bool), typeof(ContactAuthorisationsControl), false);

        public static readonly BindableProperty ChildAuthorisationsProperty =
            BindableProperty.Create(nameof(ChildAuthorisations), typeof(IEnumerable<ChildAuthorisationDto>), typeof(ContactAuthorisationsControl),
                propertyChanged: (bindable, oldValue, newValue) => ((ContactAuthorisationsControl)bindable).ShowChildren());

        public static readonly BindableProperty PopupDetailsProperty =
            BindableProperty.Create(nameof(PopupDetails), typeof(PopupModel), typeof(ContactAuthorisationsControl));

        private readonly StackLayout _children = new StackLayout { Spacing = 16 };

        public ContactAuthorisationsControl()
        {
            Content = _children;
        }

        public bool AllowEdit
        {
            get => (bool)GetValue(AllowEditProperty);
            set => SetValue(AllowEditProperty, value);
        }

        public IEnumerable<ChildAuthorisationDto> ChildAuthorisations
        {
            get => (IEnumerable<ChildAuthorisationDto>)GetValue(ChildAuthorisationsProperty);
            set => SetValue(ChildAuthorisationsProperty, value);
        }

        public PopupModel PopupDetails
        {
            get => (PopupModel)GetValue(PopupDetailsProperty);
            set => SetValue(PopupDetailsProperty, value);
        }

        private void ShowChildren()
        {
            // Clearing first keeps repeated assignments from stacking duplicate cards, and a null
            // collection leaves the control empty.
            _children.Children.Clear();
            if (ChildAuthorisations == null)
            {
                return;
            }

            foreach (var child in ChildAuthorisations)
            {
                var nameLabel = new Label { Text = child.ChildName };
                nameLabel.SetBinding(VisualElement.StyleProperty, new Binding("SubtitleBold", source: GlobalResources.Current));

                var card = new StackLayout { BackgroundColor = Color.White, Spacing = 8 };
                card.Children.Add(nameLabel);
                // Each flag is passed by property name for the switch binding in
                // CreateAuthorisation, so it must name a real property on ChildAuthorisationDto;
                // nameof keeps renames in step.
                card.Children.Add(CreateAuthorisation(child, nameof(ChildAuthorisationDto.Emergency), AppResources.Authorisations_EmergencyLabel, AppResources.Authorisations_EmergencyDescription));
                card.Children.Add(CreateAuthorisation(child, nameof(ChildAuthorisationDto.Collection), AppResources.Authorisations_CollectionLabel, AppResources.Authorisations_CollectionDescription));
                card.Children.Add(CreateAuthorisation(child, nameof(ChildAuthorisationDto.Medical), AppResources.Authorisations_MedicalLabel, AppResources.Authorisations_MedicalDescription));
                card.Children.Add(CreateAuthorisation(child, nameof(ChildAuthorisationDto.Excursion), AppResources.Authorisations_ExcursionLabel, AppResources.Authorisations_ExcursionDescription));
                _children.Children.Add(new ShadowFrame { Content = card });
            }
        }

        private View CreateAuthorisation(ChildAuthorisationDto child, string flagName, string label, string description)
        {
            var textLabel = new Label { Text = label, VerticalOptions = LayoutOptions.Center };
            textLabel.SetBinding(VisualElement.StyleProperty, new Binding("BodyRegular", source: GlobalResources.Current));

            var infoButton = new Button
            {
                Text = FontAwesomeSolidCodes.Current.Info_circle,
                BackgroundColor = Color.Transparent,
                WidthRequest = 40,
                HeightRequest = 40
            };
            infoButton.SetBinding(VisualElement.StyleProperty, new Binding("FontAwesomeBtnSolid", source: GlobalResources.Current));
            infoButton.SetBinding(Button.TextColorProperty, new Binding("Primary", source: GlobalResources.Current));
            // The lambda captures this row's label and description, so each info button opens the
            // popup with its own text.
            infoButton.Clicked += (sender, e) => OpenPopup(label, description);

            var flagSwitch = new Switch { VerticalOptions = LayoutOptions.Center };
            // The DTO is the explicit source, so the switch ignores the row's inherited binding
            // context and writes its value back into that child's flag.
            flagSwitch.SetBinding(Switch.IsToggledProperty, new Binding(flagName, BindingMode.TwoWay, source: child));
            // IsEnabled is bound to AllowEdit, not copied from it, so changing AllowEdit later
            // locks or unlocks switches that were already built.
            flagSwitch.SetBinding(VisualElement.IsEnabledProperty, new Binding(nameof(AllowEdit), source: this));

            // The label column takes the remaining width; the info button and the switch size to
            // their content.
            var row = new Grid { ColumnSpacing = 8 };
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            row.Children.Add(textLabel, 0, 0);
            row.Children.Add(infoButton, 1, 0);
            row.Children.Add(flagSwitch, 2, 0);
            return row;
        }

        /// <summary>
        /// Does nothing when no PopupDetails is bound. Otherwise it overwrites the title, text and
        /// icon, leaves ButtonText as it was, and sets IsOpen last, so the popup opens with its new
        /// content already in place.
        /// </summary>
        private void OpenPopup(string title, string text)
        {
            if (PopupDetails == null)
            {
                return;
            }

            PopupDetails.Title = title;
            PopupDetails.Text = text;
            PopupDetails.Icon = FontAwesomeSolidCodes.Current.Info_circle;
            PopupDetails.IsOpen = true;
        }
    }
}
