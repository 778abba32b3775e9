/*
 * Shows the children of one observation as a single table section with one row per child. Each row
 * opens a list of framework section names, paired with the comment that applies to that child.
 * Prepare stores the observation id, and Initialize starts the refresh command. The refresh loads
 * the observation with its children and framework links through an OData query. Comments come from
 * links tied to the child, or otherwise from links with no child, which act as template comments
 * for every child.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Extensions;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Infrastructure;

namespace Enhanced.Mobile.ViewModels.Obvitro
{
    public sealed class ObservationChildrenViewModel : InitializeViewModel<ObservationChildrenViewModel.Parameters>
    {
        public class Parameters
        {
            public int ObservationId { get; set; }
        }
        
        private readonly IUnitOfWork _unitOfWork;

        private ObservableCollection<TableSectionViewModel> _tableSectionViewModels;
        private bool _canRefresh;
        private int _observationId;

        public ObservationChildrenViewModel(IUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
            RefreshCommand = new AsyncDelegateCommand(RefreshAsync, () => CanRefresh);
        }

        public ObservableCollection<TableSectionViewModel> TableSectionViewModels
        {
            get => _tableSectionViewModels;
            private set
            {
                if (Equals(_tableSectionViewModels, value)) return;
                _tableSectionViewModels = value;
                RaisePropertyChanged(() => TableSectionViewModels);
            }
        }
        
        public bool Refreshing => !CanRefresh;

        public bool CanRefresh
        {
            get => _canRefresh;
            private set
            {
                if (_canRefresh == value) return;
                _canRefresh = value;
                // Refreshing has no field of its own, so its change is raised whenever CanRefresh
                // changes.
                RaisePropertyChanged(() => Refreshing);
                RaisePropertyChanged(() => CanRefresh);
            }
        }
        
        public ICommand RefreshCommand { get; }

        public int ObservationId
        {
            get => _observationId;
            private set
            {
                if (_observationId == value) return;
                _observationId = value;
                RaisePropertyChanged(() => ObservationId);
            }
        }
        
        public override void Prepare(Parameters parameters)
        {
            ObservationId = parameters.ObservationId;
        }

        private async Task RefreshAsync(CancellationToken cancellationToken)
        {
            // Zero means no observation id was prepared, so nothing is loaded.
            if (ObservationId == 0) return;

            // The one-second delay runs alongside the query, so a refresh takes at least a second
            // even when the query returns sooner; cancelling the token makes the WhenAll below
            // throw.
            var delayTask = Task.Delay(1000, cancellationToken);
            // Children and each link's framework section item are expanded in the same request,
            // because row building reads both.
            var observationTask = (await _unitOfWork.GetOdataClientAsync())
                .For<Observation>()
                .Expand(o => o.Children)
                .Expand(o => o.FrameworkSectionItems.Select(f => f.FrameworkSectionItem))
                .Filter(o => o.ObservationId == ObservationId)
                .FindEntryAsync(cancellationToken);

            await Task.WhenAll(delayTask, observationTask);

            // The task has already completed after WhenAll, so this await only unwraps the entry.
            var observation = await observationTask;
            var tableRowViewModels = GetTableRowViewModels(observation);
            var tableSectionViewModel = new TableSectionViewModel {Title = "Children", TableRowViewModels = tableRowViewModels};
            // An empty row list keeps the section but adds an explanatory footer.
            if (!tableRowViewModels.Any()) tableSectionViewModel.Footer = "There are no children with Framework Links for this Observation.";

            TableSectionViewModels = new ObservableCollection<TableSectionViewModel> {tableSectionViewModel};
        }

        private ObservableCollection<TableRowViewModel> GetTableRowViewModels(Observation observation)
        {
            var observationFrameworkSectionItems = observation.FrameworkSectionItems;
            // Set of child ids that have at least one link of their own; links without a child
            // contribute null.
            var specializedChildren = new HashSet<int?>(observationFrameworkSectionItems.Select(f => f.ChildId));
            var sortedFrameworkSectionItems = GetSortedFrameworkSectionItems(observationFrameworkSectionItems).ToList();
            // Links with no child are template comments keyed by section item id, or 0 when the
            // link has no section item; two such links with the same key make ToDictionary throw.
            var templateComments = observationFrameworkSectionItems.Where(f => f.ChildId == null).ToDictionary(f => f.FrameworkSectionItem?.FrameworkSectionItemId ?? 0, f => f.Comment);

            // A child is listed when it has its own link, or when any template comment exists, in
            // which case every child is listed; rows are ordered by given name, then surname.
            return new ObservableCollection<TableRowViewModel>(observation.Children
                .Where(c => specializedChildren.Contains(c.ChildId) || templateComments.Any())
                .OrderBy(c => c.GivenName)
                .ThenBy(c => c.Surname)
                .Select(c => GetTableRowViewModel(c, sortedFrameworkSectionItems, observationFrameworkSectionItems, templateComments)));
        }

        private TableDefaultRowViewModel GetTableRowViewModel(Child child, IEnumerable<KeyValuePair<int, string>> sortedFrameworkSectionItems, ICollection<ObservationFrameworkSectionItem> observationFrameworkSectionItems, IReadOnlyDictionary<int, string> templateComments)
        {
            // The detail screen's parameters are built once, when the row is created, and every
            // tap reuses them.
            var observationFrameworkLinksViewModelParameters = new ObservationFrameworkLinksViewModel.Parameters
            {
                FrameworkSectionNameCommentTuples = new List<Tuple<string, string>>(),
                Title = child.FullName()
            };

            foreach (var frameworkSectionItem in sortedFrameworkSectionItems)
            {
                var frameworkSectionItemId = frameworkSectionItem.Key;
                var frameworkSectionItemName = frameworkSectionItem.Value;
                // The child's own link for this section wins; a missing link or a null comment
                // falls back to the template comment for the same section.
                var comment = observationFrameworkSectionItems
                    .Where(f => (f.FrameworkSectionItem?.FrameworkSectionItemId ?? 0) == frameworkSectionItemId)
                    .FirstOrDefault(f => f.ChildId == child.ChildId)?.Comment;

                // Example: with sections Art (2) and General Comments (0), a link for this child
                // on 2 saying "Drew a house" and a child-less link on 0 saying "Group work" give
                // two tuples; a section with neither adds nothing.
                if (comment != null || templateComments.TryGetValue(frameworkSectionItemId, out comment))
                {
                    observationFrameworkLinksViewModelParameters.FrameworkSectionNameCommentTuples.Add(Tuple.Create(frameworkSectionItemName, comment));
                }
            }

            var selectedCommand = new AsyncDelegateCommand(async cancellationToken =>
            {
                await ShowViewModel<ObservationFrameworkLinksViewModel, ObservationFrameworkLinksViewModel.Parameters>(observationFrameworkLinksViewModelParameters);
            });

            return new TableDefaultRowViewModel
            {
                AccessoryType = AccessoryType.DisclosureIndicator,
                SelectedCommand = selectedCommand,
                Text = child.FullName()
            };
        }

        private static IEnumerable<KeyValuePair<int, string>> GetSortedFrameworkSectionItems(ICollection<ObservationFrameworkSectionItem> observationFrameworkSectionItems)
        {
            // The dictionary collapses duplicate section ids, keeping the name from the last link
            // seen.
            var keyValuePairs = new Dictionary<int, string>(observationFrameworkSectionItems.Count);
            foreach (var observationFrameworkSectionItem in observationFrameworkSectionItems)
            {
                // Links without a section item share key 0 and the label General Comments.
                var frameworkSectionItemId = observationFrameworkSectionItem.FrameworkSectionItem?.FrameworkSectionItemId ?? 0;
                var frameworkSectionItemName = observationFrameworkSectionItem.FrameworkSectionItem?.Name ?? "General Comments";
                keyValuePairs[frameworkSectionItemId] = frameworkSectionItemName;
            }

            // Ordering on Key == 0 puts false first, so General Comments goes last and the rest
            // follow by name; ids 0, 3 "Writing" and 2 "Art" come out as Art, Writing, General
            // Comments.
            return keyValuePairs
                .OrderBy(kvp => kvp.Key == 0)
                .ThenBy(kvp => kvp.Value);
        }

        public override Task Initialize()
        {
            // ICommand.Execute returns void, so Initialize does not wait for any load the command
            // starts; TableSectionViewModels is set only when RefreshAsync finishes.
            RefreshCommand.Execute(null);
            return Task.CompletedTask;
        }
    }
}
