/*
 * Holds the shared primary colour, parsed once from a hex string when the class is first used.
 */
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Resources
{
    public static class Colors
    {
        public static readonly Color Primary = Color.FromHex("#47B75B");
    }
}
