using System;

namespace Enhanced.Mobile.Forms.Attributes
{
    /// <summary>
    /// Marks a view model that the presenter shows modally, over the current screen.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ModalViewModelAttribute : Attribute
    {
    }
}
