namespace Enhanced.Mobile.Forms.Infrastructure
{
    /// <summary>
    /// Carries the outcome of IPrepareViewModel.PrepareAsync over to IPrepareViewModel.Prepare. A
    /// message set during PrepareAsync marks the preparation as failed.
    /// </summary>
    public class ViewModelPrepareContext
    {
        public string ErrorMessage { get; set; }

        public bool HasError => !string.IsNullOrEmpty(ErrorMessage);
    }
}
