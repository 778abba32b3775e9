/*
 * Shows settings as a fixed list of seven rows in a RecyclerView inside a dialog-themed activity.
 * OnCreate builds the rows from the view model's current values and orders them in _settingsRows,
 * which gives each row its adapter position, then wires up the adapter. Switch rows write back to
 * the view model through callbacks, and row clicks are routed by section to view model commands.
 * One stored PropertyChanged handler keeps the frequency row's detail current until OnDestroy
 * removes it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Enhanced.Mobile.Android.Controls.Adapters;
using Enhanced.Mobile.Android.Views.Base;
using Enhanced.Mobile.ViewModels.Shared;
using MvvmCross.Platforms.Android.Views;

namespace Enhanced.Mobile.Android.Views
{
    [Activity(Theme = "@style/Enhanced.Theme.Dialog")]
    public class SettingsView : BaseDialogView<SettingsViewModel>
    {
        private SettingsAdapter _recyclerAdapter;
        private List<SettingsRow> _settingsRows;
        /// <summary>
        /// Kept so that OnDestroy removes the same handler instance that OnCreate added.
        /// </summary>
        private PropertyChangedEventHandler _propertyChangedHandler;

        protected override int LayoutId => Resource.Layout.SettingsView;

        private SettingsRow EmailRow { get; set; }
        private SettingsRow DailyJournalNotificationsRow { get; set; }
        private SettingsRow ObservationNotificationsRow { get; set; }
        private SettingsRow CasualBookingAvailabilityNotificationsRow { get; set; }
        private SettingsRow NotificationFrequencyRow { get; set; }
        private SettingsRow AcknowledgementsRow { get; set; }
        private SettingsRow AppVersionRow { get; set; }

        private RecyclerView RecyclerView => FindViewById<RecyclerView>(Resource.Id.recyclerView);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var linearLayoutManager = new LinearLayoutManager(this);
            RecyclerView.SetLayoutManager(linearLayoutManager);

            #region configure rows

            #region user

            // Row values are read once here; only the frequency row is updated later, by the
            // PropertyChanged handler.
            EmailRow = new DetailSettingsRow(SettingSection.User, "Email", ViewModel.Email);

            #endregion

            #region push notifications

            // The callback stores the new switch state and returns true when
            // CanSetDailyJournalNotifications allows it; otherwise it returns false without
            // touching the view model. The other two switch rows follow the same pattern with
            // their own flags.
            DailyJournalNotificationsRow = new SwitchSettingsRow(SettingSection.PushNotifications, "Daily Journals", ViewModel.DailyJournalNotifications,
                                                                    c =>
                                                                    {
                                                                        if (ViewModel.CanSetDailyJournalNotifications)
                                                                        {
                                                                            ViewModel.DailyJournalNotifications = c;
                                                                            return true;
                                                                        }

                                                                        return false;
                                                                    });

            ObservationNotificationsRow = new SwitchSettingsRow(SettingSection.PushNotifications, "Observations", ViewModel.ObservationNotifications,
                                                                c =>
                                                                {
                                                                    if (ViewModel.CanSetObservationNotifications)
                                                                    {
                                                                        ViewModel.ObservationNotifications = c;
                                                                        return true;
                                                                    }

                                                                    return false;
                                                                });

            CasualBookingAvailabilityNotificationsRow = new SwitchSettingsRow(SettingSection.PushNotifications, "Casual Booking Availability", ViewModel.CasualBookingAvailabilityNotifications,
                                                                                c =>
                                                                                {
                                                                                    if (ViewModel.CanSetCasualBookingAvailabilityNotifications)
                                                                                    {
                                                                                        ViewModel.CasualBookingAvailabilityNotifications = c;
                                                                                        return true;
                                                                                    }

                                                                                    return false;
                                                                                });

            NotificationFrequencyRow = new DisclosureSettingsRow(SettingSection.PushNotifications, "Frequency", ViewModel.NotificationFrequency);

            #endregion

            #region legal

            AcknowledgementsRow = new DisclosureSettingsRow(SettingSection.Legal, "Acknowledgements", "");
            AppVersionRow = new DetailSettingsRow(SettingSection.Legal, "App Version", ViewModel.AppVersion);

            #endregion

            #endregion

            // The list order fixes the adapter positions: Email is 0, the three switches are 1 to
            // 3, Frequency is 4, Acknowledgements is 5 and App Version is 6. The IndexOf call in
            // the property handler depends on the frequency row being in this list.
            _settingsRows = new List<SettingsRow>
            {
                EmailRow,
                DailyJournalNotificationsRow,
                ObservationNotificationsRow,
                CasualBookingAvailabilityNotificationsRow,
                NotificationFrequencyRow,
                AcknowledgementsRow,
                AppVersionRow
            };

            _recyclerAdapter = new SettingsAdapter(_settingsRows);

            // The handler is subscribed only after the adapter exists, because it calls
            // NotifyItemChanged on the adapter.
            _propertyChangedHandler = ViewModelOnPropertyChanged();
            ViewModel.PropertyChanged += _propertyChangedHandler;

            _recyclerAdapter.ItemClick += OnItemClick;

            RecyclerView.SetAdapter(_recyclerAdapter);

            LeftButton.Visibility = ViewStates.Gone;
        }

        private PropertyChangedEventHandler ViewModelOnPropertyChanged()
        {
            return (_, eventArgs) =>
            {
                // Only NotificationFrequency is handled. Every other property change is ignored,
                // so the remaining rows keep the values read in OnCreate.
                switch (eventArgs.PropertyName)
                {
                    case nameof(ViewModel.NotificationFrequency):
                        var notificationFrequencyRow = NotificationFrequencyRow;
                        ((DisclosureSettingsRow) notificationFrequencyRow).Detail = ViewModel.NotificationFrequency;

                        _recyclerAdapter.NotifyItemChanged(_settingsRows.IndexOf(notificationFrequencyRow));
                        break;
                }
            };
        }

        /// <summary>
        /// Clicks are routed by section alone: a PushNotifications click runs
        /// NotificationFrequencyCommand, a Legal click runs AcknowledgementsCommand, and a User
        /// click does nothing. The two checks are separate ifs, but a section can match at most one
        /// of them.
        /// </summary>
        private void OnItemClick(object sender, SettingSection section)
        {
            if (section == SettingSection.PushNotifications)
                ViewModel.NotificationFrequencyCommand.Execute(null);

            if (section == SettingSection.Legal)
                ViewModel.AcknowledgementsCommand.Execute(null);
        }

        protected override void OnDestroy()
        {
            // Removes the handler stored in OnCreate before the base teardown runs, so view model
            // changes no longer reach this destroyed activity.
            ViewModel.PropertyChanged -= _propertyChangedHandler;

            base.OnDestroy();
        }
    }
}
