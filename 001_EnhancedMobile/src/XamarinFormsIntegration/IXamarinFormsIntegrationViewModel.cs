namespace Enhanced.Mobile.XamarinFormsIntegration
{
    /// <summary>
    /// Marks the container view models that host a Xamarin.Forms page.
    /// </summary>
    public interface IXamarinFormsIntegrationViewModel
    {
    }
}
