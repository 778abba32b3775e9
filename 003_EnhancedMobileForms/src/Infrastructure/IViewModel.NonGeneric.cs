namespace Enhanced.Mobile.Forms.Infrastructure
{
    /// <summary>
    /// Marks a class as the view model of a Forms page, whether or not it takes parameters.
    /// </summary>
    public interface IViewModel
    {
    }
}
