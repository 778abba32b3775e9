namespace Enhanced.Mobile.Forms.Infrastructure
{
    /// <summary>
    /// Marks a class as the parameters handed to IViewModel&lt;T&gt;.Initialise.
    /// </summary>
    public interface IViewModelParameters
    {
    }
}
