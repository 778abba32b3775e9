/*
 * Shows one screen that lists framework sections with their comments, using the given title for
 * the navigation bar. Prepare turns each name and comment pair into a titled table section holding
 * one text row, and publishes the sections as a fresh collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Forms.Dto;
using MvvmCross.Plugin.Messenger;
using NodaTime;

namespace Enhanced.Mobile.ViewModels.Obvitro
{
	public sealed class ObservationFrameworkLinksViewModel : InitializeViewModel<ObservationFrameworkLinksViewModel.Parameters>
	{
		private ObservableCollection<TableSectionViewModel> _tableSectionViewModels;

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

		public override void Prepare(Parameters parameters)
		{
			NavigationItemTitle = parameters.Title;

			// Each tuple gives one section: Item1 becomes the section title and Item2 the text of
			// its single row, so two pairs give two sections in list order. An empty list gives an
			// empty collection, and a null list makes Select throw.
			TableSectionViewModels = new ObservableCollection<TableSectionViewModel>(parameters.FrameworkSectionNameCommentTuples.Select(t =>
				new TableSectionViewModel(
						new TableTextRowViewModel
						{
							Text = t.Item2
						})
				{
					Title = t.Item1
				}));
		}

		public class Parameters
		{
			public string Title { get; set; }
			public List<Tuple<string, string>> FrameworkSectionNameCommentTuples { get; set; }
		}
	}
}
