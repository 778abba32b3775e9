/*
 * Declares the filtered view of the content: read-only observable collections that views can bind
 * to, a cancellable refresh bracketed by Refreshing and Refreshed events, and per-child and period
 * filters that are read synchronously but changed through async setters.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Models;

namespace Enhanced.Mobile.Contracts
{
    /// <summary>
    /// Daily journals, observations and images of the children and period the user has chosen.
    /// </summary>
    public interface IFilteredUnitOfWork
    {
        /// <summary>
        /// Read-only wrappers: consumers see change notifications but cannot add or remove items
        /// themselves.
        /// </summary>
        ReadOnlyObservableCollection<DailyJournal> FilteredDailyJournals { get; }

        ReadOnlyObservableCollection<Observation> FilteredObservations { get; }

        ReadOnlyObservableCollection<Image> FilteredImages { get; }

        bool IsRefreshing { get; }

        event EventHandler Refreshed;

        event EventHandler Refreshing;

        Task RefreshAsync(CancellationToken cancellationToken);

        bool GetChildFiltered(int childId);

        FilterPeriod GetPeriodFiltered();

        Task SetChildFilteredAsync(int childId, bool filtered, CancellationToken cancellationToken);

        Task SetPeriodFilteredAsync(FilterPeriod filterPeriod, CancellationToken cancellationToken);
    }
}
