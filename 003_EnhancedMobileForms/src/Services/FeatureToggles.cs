namespace Enhanced.Mobile.Forms.Services
{
    /// <summary>
    /// Switches for parts of the app that are turned on per release. Each is off unless the
    /// configuration sets it.
    /// </summary>
    public class FeatureToggles
    {
        public bool ViewJourneysOnHome { get; set; }

        public bool ViewListOfCentres { get; set; }

        public bool ViewBookings { get; set; }

        public bool LinkToCentres { get; set; }

        public bool EnableBookingsForAllParents { get; set; }

        public bool FilterBillingDetailsByCenter { get; set; }
    }
}
