using System;

namespace Enhanced.Mobile.Attributes
{
    /// <summary>
    /// Marks a view model that the presenter shows as a root screen, replacing the current one
    /// rather than being pushed on top of it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class RootViewModelAttribute : Attribute
    {
    }
}
