/*
 * Table row holding one text value, which notifies bindings only when the text actually changes.
 */
namespace Enhanced.Mobile.ViewModels
{
    using System;

    public class TableDefaultRowViewModel : TableRowViewModel
    {
        private string text;

        public string Text
        {
            get => this.text;
            set
            {
                // The comparison is case-sensitive, so "ok" to "OK" notifies, while null to null
                // does not.
                if (string.Equals(this.text, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.text = value;
                this.RaisePropertyChanged(() => this.Text);
            }
        }
    }
}
