/*
 * Builds a bookings list with one section per child, each listing that child's rolls sorted by
 * service name and then roll name. When a provider service was selected, the list is narrowed to
 * rolls of that service. The list is rebuilt from the enrolment content service's ChildRolls each
 * time the service raises Refreshed, and once in Prepare so it shows before any refresh. The
 * refresh command only asks the service to reload, and the rebuild then arrives through that
 * event. The weak subscription made in the constructor is disposed when the view is destroyed, and
 * tapping a row opens the calendar for that child and roll.
 */
using Enhanced.Mobile.Attributes;
using Enhanced.Mobile.Extensions;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Infrastructure;
using Enhanced.Mobile.Contracts;
using MvvmCross.WeakSubscription;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Enhanced.Mobile.ViewModels.Enrol
{
    [RootViewModel]
    public sealed class CasualBookingContextViewModel : InitializeViewModel<CasualBookingContextViewModel.Parameters>
    {
        public class Parameters
        {
            /// <summary>
            /// Null means no filtering; otherwise rolls are kept only when their service's
            /// SupportId equals SupportId below.
            /// </summary>
            public (int ProviderId, int ProviderServiceId)? SelectedProviderService { get; set; }

            /// <summary>
            /// Joins the two ids with a hyphen, so (12, 345) gives "12-345"; the empty result is
            /// never compared, because filtering only runs when a selection exists.
            /// </summary>
            public string SupportId
            {
                get
                {
                    if (!SelectedProviderService.HasValue)
                        return string.Empty;

                    return $"{SelectedProviderService.Value.ProviderId}-{SelectedProviderService.Value.ProviderServiceId}";
                }
            }
        }

        private readonly IEnrolContentAvailableService _enrolContentAvailableService;
        private Parameters _parameters;

        private readonly IDisposable _enrolContentAvailableServiceRefreshedSubscription;

        public CasualBookingContextViewModel(
            IDateTimeZoneService dateTimeZoneService,
            IEnrolContentAvailableService enrolContentAvailableService)
        {
            _enrolContentAvailableService = enrolContentAvailableService;

            // Looks up the Refreshed event on the service's runtime type and subscribes weakly, so
            // the service does not keep this view model alive; callbacks continue until the
            // returned token is disposed in ViewDestroy.
            _enrolContentAvailableServiceRefreshedSubscription = _enrolContentAvailableService.GetType().GetEvent(nameof(_enrolContentAvailableService.Refreshed)).WeakSubscribe(_enrolContentAvailableService, new EventHandler<EventArgs>(EnrolContentAvailableServiceOnRefreshed));

            NavigationItemTitle = Resources.Shared.DrawerViewModelResources.Bookings;

            // The command can run only while CanRefresh is true.
            RefreshCommand = new AsyncDelegateCommand(RefreshAsync, () => CanRefresh);
        }

        private ObservableCollection<TableSectionViewModel> _tableSectionViewModels;

        public ObservableCollection<TableSectionViewModel> TableSectionViewModels
        {
            get => _tableSectionViewModels;
            private set
            {
                if (Equals(_tableSectionViewModels, value))
                    return;

                _tableSectionViewModels = value;
                RaisePropertyChanged(() => TableSectionViewModels);
            }
        }

        private bool _canRefresh;

        /// <summary>
        /// Has no field of its own, so CanRefresh's setter raises change notifications for both
        /// properties.
        /// </summary>
        public bool Refreshing => !CanRefresh;

        public bool CanRefresh
        {
            get => _canRefresh;
            private set
            {
                if (_canRefresh == value)
                    return;

                _canRefresh = value;
                RaisePropertyChanged(() => Refreshing);
                RaisePropertyChanged(() => CanRefresh);
            }
        }

        public ICommand RefreshCommand { get; }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            _enrolContentAvailableServiceRefreshedSubscription.Dispose();
            base.ViewDestroy(viewFinishing);
        }

        private void EnrolContentAvailableServiceOnRefreshed(object sender, EventArgs eventArgs)
        {
            // Replaces the whole collection instead of editing it, so bindings see one property
            // change per refresh.
            TableSectionViewModels = new ObservableCollection<TableSectionViewModel>(GetTableSectionViewModels(_enrolContentAvailableService.ChildRolls));
        }

        /// <summary>
        /// Runs lazily, making one section per child grouping titled with the child's full name;
        /// children left with no rows after filtering get no section, and an empty lookup yields
        /// none.
        /// </summary>
        private IEnumerable<TableSectionViewModel> GetTableSectionViewModels(ILookup<ApiChild, ApiRoll> childRolls)
        {
            foreach (var grouping in childRolls)
            {
                var child = grouping.Key;
                var tableRowViewModels = GetTableRowViewModels(child, grouping).ToList();
                if (tableRowViewModels.Any())
                {
                    yield return new TableSectionViewModel
                    {
                        Title = child.FullName(),
                        TableRowViewModels = new ObservableCollection<TableRowViewModel>(tableRowViewModels),
                    };
                }
            }
        }

        private IEnumerable<TableRowViewModel> GetTableRowViewModels(Child child, IEnumerable<Roll> rolls)
        {
            // _parameters is null if Refreshed fires before Prepare, and then no filter is
            // applied.
            if (_parameters?.SelectedProviderService != null)
            {
                rolls = rolls.Where(r => r.Service.SupportId == _parameters.SupportId);
            }

            // OfType drops any roll that is not an ApiRoll before sorting and making rows.
            return rolls
               .OfType<ApiRoll>()
               .OrderBy(r => r.Service.Name)
               .ThenBy(r => r.Name)
               .Select(r => new ChildRollRowViewModel(child, r));
        }

        private class ChildRollRowViewModel : TableSubtitleRowViewModel
        {
            private readonly Child _child;
            private readonly Roll _roll;

            public ChildRollRowViewModel(Child child, Roll roll)
            {
                _child = child;
                _roll = roll;

                Text = _roll.Name;
                Subtitle = _roll.Service.Name;

                SelectedCommand = new AsyncDelegateCommand(ShowCalendar);
            }

            private async Task ShowCalendar(CancellationToken cancellationToken)
            {
                await ShowViewModel<EnrolTabBarViewModel, EnrolTabBarViewModel.CalendarParameters>(new EnrolTabBarViewModel.CalendarParameters(_child, _roll));
            }
        }

        /// <summary>
        /// Passes the service a one-second delay task tied to the same token; the list itself is
        /// rebuilt by the Refreshed handler, not here.
        /// </summary>
        private async Task RefreshAsync(CancellationToken cancellationToken)
        {
            var delayTask = Task.Delay(1000, cancellationToken);
            await _enrolContentAvailableService.RefreshAsync(delayTask, cancellationToken);
        }

        public override void Prepare(Parameters parameter)
        {
            _parameters = parameter;
            // Builds the initial list from the service's current data; the null sender and
            // arguments are ignored by the handler.
            EnrolContentAvailableServiceOnRefreshed(null, null);
        }
    }
}
