/*
 * Checks the Android SettingsAdapter by creating and binding view holders as a RecyclerView would,
 * then reading their views and firing their controls. The first test covers shortening a long
 * detail and a switch whose callback refuses the change. The second rebinds holders to other rows
 * and checks that the text, the visibility and the handlers follow the new row.
 */
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using Enhanced.Mobile.Android.Controls.Adapters;
using Xunit;

namespace Enhanced.Mobile.Tests.Android
{
    public class SettingsAdapterTests
    {
        /// <summary>
        /// Follows RecyclerView's create-then-bind order; the position's view type picks the holder
        /// kind, so callers can cast the result to the matching holder class.
        /// </summary>
        private static RecyclerView.ViewHolder Bind(SettingsAdapter adapter, int position)
        {
            var parent = new RecyclerView(global::Android.App.Application.Context);
            var holder = adapter.OnCreateViewHolder(parent, adapter.GetItemViewType(position));
            adapter.OnBindViewHolder(holder, position);
            return holder;
        }

        [Fact]
        public void A_long_detail_is_cut_on_a_phone_and_a_refused_switch_springs_back()
        {
            var asked = new List<bool>();
            var adapter = new SettingsAdapter(new List<SettingsRow>
            {
                new DetailSettingsRow(SettingSection.User, "Email", "amelia.citizen@example.com"),
                new DetailSettingsRow(SettingSection.Legal, "App Version", "1.0-1"),
                new SwitchSettingsRow(SettingSection.PushNotifications, "Observations", false, value => { asked.Add(value); return !value; }),
            });

            // The 26-character email is expected as its first 19 characters plus "..."; the short
            // version string stays whole.
            Assert.Equal("amelia.citizen@exam...", ((DetailSettingsItemViewHolder)Bind(adapter, 0)).Detail.Text);
            Assert.Equal("1.0-1", ((DetailSettingsItemViewHolder)Bind(adapter, 1)).Detail.Text);

            var toggle = ((SwitchSettingsItemViewHolder)Bind(adapter, 2)).Switch;
            // The callback records the requested value and returns its negation, so asking for
            // true gets false back and the switch must fall back to unchecked.
            toggle.Checked = true;
            Assert.False(toggle.Checked);
            // Only one request is expected, so falling back must not call the callback a second
            // time.
            Assert.Equal(new[] { true }, asked);
        }

        [Fact]
        public void A_rebound_holder_shows_and_acts_for_its_new_row_only()
        {
            var asked = new List<string>();
            var clicked = new List<SettingSection>();
            var adapter = new SettingsAdapter(new List<SettingsRow>
            {
                new SwitchSettingsRow(SettingSection.PushNotifications, "Daily Journals", false, value => { asked.Add("journals " + value); return true; }),
                new SwitchSettingsRow(SettingSection.PushNotifications, "Observations", true, value => { asked.Add("observations " + value); return true; }),
                new DisclosureSettingsRow(SettingSection.PushNotifications, "Frequency", "Daily"),
                new DisclosureSettingsRow(SettingSection.Legal, "Acknowledgements", ""),
            });
            adapter.ItemClick += (_, section) => clicked.Add(section);

            var switchHolder = (SwitchSettingsItemViewHolder)Bind(adapter, 0);
            // The holder is bound to Daily Journals first and then to the checked Observations
            // row, so a click must reach only the Observations callback, with False.
            adapter.OnBindViewHolder(switchHolder, 1);
            switchHolder.Switch.PerformClick();
            Assert.Equal(new[] { "observations False" }, asked);

            var disclosure = (DisclosureSettingsItemViewHolder)Bind(adapter, 2);
            // Frequency, which has the detail Daily, is expected with its title gone, while
            // Acknowledgements, with an empty detail, must have it visible again after the rebind.
            Assert.Equal(ViewStates.Gone, disclosure.Title.Visibility);
            adapter.OnBindViewHolder(disclosure, 3);
            Assert.Equal(ViewStates.Visible, disclosure.Title.Visibility);
            // The click must report Legal, the section of the row bound last, and not the
            // PushNotifications section of the first binding.
            disclosure.Clickable.PerformClick();
            Assert.Equal(new[] { SettingSection.Legal }, clicked);
        }
    }
}
