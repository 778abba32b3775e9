namespace Enhanced.Mobile.Contracts
{
    public interface IPlatformService
    {
        /// <summary>
        /// Milliseconds a newly shown view model needs before it can take a presentation hint.
        /// </summary>
        int ShowViewModelDelay { get; }
    }
}
