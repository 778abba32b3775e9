/*
 * Supplies the calendar legend: one table section per day status, each titled with the status and
 * holding a single row with its colour and explanatory text. Prepare builds the sections from a
 * fixed array, so the legend always lists Available, permanent booking, casual booking, absent,
 * full and not available in that order.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Enhanced.Mobile.Infrastructure;
using Enhanced.Mobile.Resources.Enrol;
using MvvmCross.Binding;
using MvvmCross.Binding.Extensions;
using Xamarin.Forms;
using Colors = Enhanced.Mobile.Infrastructure.Colors;

namespace Enhanced.Mobile.ViewModels.Enrol
{
    public class LegendViewModel : BaseViewModel
    {
        private ObservableCollection<TableSectionViewModel> _tableSectionViewModels;

        /// <summary>
        /// Each tuple is colour, row text and section title; the colours are the same Colors
        /// entries that DayViewModel uses for cell backgrounds.
        /// </summary>
        private static readonly Tuple<Color, string, string>[] LegendColorTextTitleTuples = {
            Tuple.Create(Colors.Available, LegendViewModelResources.AvailableText, LegendViewModelResources.AvailableTitle),
            Tuple.Create(Colors.PermanentBooking, LegendViewModelResources.PermanentBookingText, LegendViewModelResources.PermanentBookingTitle),
            Tuple.Create(Colors.CasualBooking, LegendViewModelResources.CasualBookingText, LegendViewModelResources.CasualBookingTitle),
            Tuple.Create(Colors.Absent, LegendViewModelResources.AbsentText, LegendViewModelResources.AbsentTitle),
            Tuple.Create(Colors.Full, LegendViewModelResources.FullText, LegendViewModelResources.FullTitle),
            Tuple.Create(Colors.NotAvailable, LegendViewModelResources.NotAvailableText, LegendViewModelResources.NotAvailableTitle)
        };

        public ObservableCollection<TableSectionViewModel> TableSectionViewModels
        {
            get { return _tableSectionViewModels; }
            private set
            {
                // Assigning the same collection instance again raises no notification.
                if (Equals(_tableSectionViewModels, value)) return;
                _tableSectionViewModels = value;
                RaisePropertyChanged(nameof(TableSectionViewModels));
            }
        }

        public override void Prepare()
        {
            // Select is lazy; the ObservableCollection constructor below enumerates it once, so
            // every Prepare call creates new row and section objects.
            var tableSectionViewModels = LegendColorTextTitleTuples.Select(t =>
            {
                var color = t.Item1;
                var text = t.Item2;
                var title = t.Item3;
                var tableLegendRowViewModel = new TableLegendRowViewModel(color)
                {
                    Text = text
                };

                return new TableSectionViewModel(tableLegendRowViewModel)
                {
                    Title = title
                };
            });

            TableSectionViewModels = new ObservableCollection<TableSectionViewModel>(tableSectionViewModels);
        }

        /// <summary>
        /// A text row that also carries the legend colour for the view to draw.
        /// </summary>
        public class TableLegendRowViewModel : TableTextRowViewModel
        {
            public TableLegendRowViewModel(Color color)
            {
                Color = color;
            }

            public Color Color { get; }
        }
    }
}
