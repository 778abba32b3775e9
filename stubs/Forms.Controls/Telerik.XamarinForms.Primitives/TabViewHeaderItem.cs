// Stand-in for Telerik's TabViewHeaderItem: a templated tab header with its Text and whether its
// tab IsSelected (both reachable from the ControlTemplate by TemplateBinding); a tap selects the tab.
using System;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    public class TabViewHeaderItem : TemplatedView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(TabViewHeaderItem), null);

        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(TabViewHeaderItem), false);

        public TabViewHeaderItem()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => Tapped?.Invoke();
            GestureRecognizers.Add(tap);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        internal Action Tapped { get; set; }
    }
}
