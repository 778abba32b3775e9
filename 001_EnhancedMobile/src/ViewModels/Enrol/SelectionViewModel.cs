/*
 * Builds a read-only summary of the enrolment selection: Prepare turns the child, service and roll
 * names into one table section of three label-value rows, which the view reads through
 * TableSectionViewModels.
 */
using System.Collections.ObjectModel;

namespace Enhanced.Mobile.ViewModels.Enrol
{
    /// <summary>
    /// The selection tab of the enrolment screen: which child, service and roll the calendar is
    /// for.
    /// </summary>
    public sealed class SelectionViewModel : InitializeViewModel<SelectionViewModel.Parameters>
    {
        private ObservableCollection<TableSectionViewModel> _tableSectionViewModels;

        public ObservableCollection<TableSectionViewModel> TableSectionViewModels
        {
            get => _tableSectionViewModels;
            // Only Prepare assigns this; the Equals check skips the change notification when the
            // same instance is assigned again.
            private set
            {
                if (Equals(_tableSectionViewModels, value))
                    return;

                _tableSectionViewModels = value;
                RaisePropertyChanged(() => TableSectionViewModels);
            }
        }

        public override void Prepare(Parameters parameters)
        {
            // A new collection is built on every call, so each Prepare raises PropertyChanged
            // once; null names pass through as null row values.
            TableSectionViewModels = new ObservableCollection<TableSectionViewModel>
            {
                new TableSectionViewModel(new TableRowViewModel[]
                {
                    new TableValue1RowViewModel { Text = "Child", Value = parameters.ChildName },
                    new TableValue1RowViewModel { Text = "Service", Value = parameters.ServiceName },
                    new TableValue1RowViewModel { Text = "Roll", Value = parameters.RollName },
                }),
            };
        }

        /// <summary>
        /// Plain strings set by the caller before Prepare; Prepare does not check them.
        /// </summary>
        public sealed class Parameters
        {
            public string ChildName { get; set; }

            public string ServiceName { get; set; }

            public string RollName { get; set; }
        }
    }
}
