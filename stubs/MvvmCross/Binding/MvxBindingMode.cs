// Stand-in for MvvmCross's binding modes (written from this app's calls; the app imports
// MvvmCross.Binding and leaves the binding engine to the platform side).
namespace MvvmCross.Binding
{
    public enum MvxBindingMode
    {
        /// <summary>
        /// The target's own default: two-way where the view can change the value, else one-way.
        /// </summary>
        Default,
        TwoWay,
        OneWay,
        OneTime,
        OneWayToSource
    }
}
