using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.Controls
{
    /// <summary>
    /// The multi-line text entry of the app's forms, placed in a FormInputControl.
    /// </summary>
    public class QKEditorControl : Editor
    {
    }
}
