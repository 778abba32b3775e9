namespace Enhanced.Mobile.Forms.Infrastructure
{
    /// <summary>
    /// Runs the prepare sequence of a view model: PrepareAsync where it is called, then Prepare on
    /// the main thread with the same context. View models that are not IPrepareViewModel, or whose
    /// CanPrepare is false, are left alone. The caller does not wait for the sequence to end.
    /// </summary>
    public static class PrepareViewModelHandler
    {
        public static async void Prepare(IViewModel viewModel, IXamarinFormsDevice device)
        {
            if (!(viewModel is IPrepareViewModel prepareViewModel) || !prepareViewModel.CanPrepare())
            {
                return;
            }

            var prepareContext = new ViewModelPrepareContext();
            await prepareViewModel.PrepareAsync(prepareContext);
            device.BeginInvokeOnMainThread(() => prepareViewModel.Prepare(prepareContext));
        }
    }
}
