/*
 * Row view model that adds optional background and text colors to the text row it extends; each
 * setter returns early on an equal value, so bindings refresh only on a real change.
 */
namespace Enhanced.Mobile.ViewModels
{
    using Xamarin.Forms;
    public class TableCommandRowViewModel : TableDefaultRowViewModel
    {
        private Color? backgroundColor;
        private Color? textColor;

        public Color? BackgroundColor
        {
            get => this.backgroundColor;
            set
            {
                // The lifted comparison treats two nulls as equal, so clearing an already cleared
                // color raises nothing.
                if (this.backgroundColor == value)
                {
                    return;
                }

                this.backgroundColor = value;
                this.RaisePropertyChanged(() => this.BackgroundColor);
            }
        }

        public Color? TextColor
        {
            get => this.textColor;
            set
            {
                if (this.textColor == value)
                {
                    return;
                }

                this.textColor = value;
                this.RaisePropertyChanged(() => this.TextColor);
            }
        }
    }
}
