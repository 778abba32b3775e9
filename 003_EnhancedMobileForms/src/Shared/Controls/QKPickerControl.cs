using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.Controls
{
    /// <summary>
    /// The choice list of the app's forms, placed in a FormInputControl.
    /// </summary>
    public class QKPickerControl : Picker
    {
    }
}
