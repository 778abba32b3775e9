using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.Controls
{
    /// <summary>
    /// The app's card: a white frame with a shadow and rounded corners around its content.
    /// </summary>
    public class ShadowFrame : Frame
    {
        public ShadowFrame()
        {
            HasShadow = true;
            CornerRadius = 6;
            BackgroundColor = Color.White;
        }
    }
}
