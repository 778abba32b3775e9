/*
 * View models for a table section and its rows: a section holds a title, a footer and an
 * observable list of rows. The row classes derive from TableDefaultRowViewModel and add their own
 * values. Each setter stores a value and raises a change notification only when the value differs,
 * comparing strings ordinally and collections by reference. On request, a section turns its title
 * or footer into a separate text row, or returns null when there is nothing to show.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Enhanced.Mobile.ViewModels
{
    public class TableSectionViewModel : BaseViewModel
    {
        /// <summary>
        /// With this constructor, TableRowViewModels stays null until a caller assigns it.
        /// </summary>
        public TableSectionViewModel() { }

        public TableSectionViewModel(TableRowViewModel tableRowViewModel)
        {
            TableRowViewModels = new ObservableCollection<TableRowViewModel> { tableRowViewModel };
        }

        public TableSectionViewModel(IEnumerable<TableRowViewModel> tableRowViewModels)
        {
            // The rows are copied into a new collection, so later changes to the source sequence
            // do not show up here.
            TableRowViewModels = new ObservableCollection<TableRowViewModel>(tableRowViewModels);
        }

        private string _title;
        public string Title
        {
            get => _title;
            set
            {
                // The comparison is ordinal, so "a" and "A" count as different and switching
                // between them notifies.
                if (string.Equals(_title, value, StringComparison.Ordinal))
                    return;

                _title = value;

                RaisePropertyChanged(() => Title);
            }
        }

        /// <summary>
        /// Each call builds a new row, so a row returned earlier keeps the old text after Title
        /// changes. A null, empty or whitespace-only title such as "  " returns null, which callers
        /// must check.
        /// </summary>
        public TableTitleRowViewModel GetTitleRowViewModel()
        {
            if (string.IsNullOrWhiteSpace(Title))
                return null;

            return new TableTitleRowViewModel(Title);
        }

        private ObservableCollection<TableRowViewModel> _tableRowViewModels;
        public ObservableCollection<TableRowViewModel> TableRowViewModels
        {
            get => _tableRowViewModels;
            set
            {
                // Assigning a new collection that holds the same rows still notifies, because the
                // check compares references.
                if (Equals(_tableRowViewModels, value))
                    return;

                _tableRowViewModels = value;

                RaisePropertyChanged(() => TableRowViewModels);
            }
        }

        private string _footer;
        public string Footer
        {
            get => _footer;
            set
            {
                if (string.Equals(_footer, value, StringComparison.Ordinal))
                    return;

                _footer = value;

                RaisePropertyChanged(() => Footer);
            }
        }

        /// <summary>
        /// This follows the same rule as GetTitleRowViewModel: a null, empty or whitespace-only
        /// footer gives null.
        /// </summary>
        public TableFooterRowViewModel GetFooterRowViewModel()
        {
            if (string.IsNullOrWhiteSpace(Footer))
                return null;

            return new TableFooterRowViewModel(Footer);
        }
    }

    public class TableSubtitleRowViewModel : TableDefaultRowViewModel
    {
        private string _subtitle;
        public string Subtitle
        {
            get => _subtitle;
            set
            {
                if (string.Equals(_subtitle, value, StringComparison.Ordinal))
                    return;

                _subtitle = value;

                RaisePropertyChanged(() => Subtitle);
            }
        }
    }

    public class TableTextRowViewModel : TableDefaultRowViewModel
    {

    }

    public class TableHtmlTextRowViewModel : TableDefaultRowViewModel
    {

    }

    public class ProgressAccessoryRowViewModel : TableDefaultRowViewModel
    {
        private bool _canSelectedCommand;
        public bool CanSelectedCommand
        {
            get => _canSelectedCommand;
            set
            {
                if (_canSelectedCommand == value)
                    return;

                _canSelectedCommand = value;

                RaisePropertyChanged(() => CanSelectedCommand);
            }
        }
    }

    /// <summary>
    /// This class differs from TableFooterRowViewModel only by its type. Its constructor copies the
    /// string into the inherited Text.
    /// </summary>
    public class TableTitleRowViewModel : TableTextRowViewModel
    {
        public TableTitleRowViewModel(string title)
        {
            Text = title;
        }
    }

    public class TableFooterRowViewModel : TableTextRowViewModel
    {
        public TableFooterRowViewModel(string footer)
        {
            Text = footer;
        }
    }

    public class TableValue1RowViewModel : TableDefaultRowViewModel
    {
        private string _value;
        public string Value
        {
            get => _value;
            set
            {
                if (string.Equals(_value, value, StringComparison.Ordinal))
                    return;

                _value = value;

                RaisePropertyChanged(() => Value);
            }
        }
    }
}
