namespace Enhanced.Mobile.Models
{
    /// <summary>
    /// How far back the journals, observations and images go; the filter screen lists these in
    /// this order.
    /// </summary>
    public enum FilterPeriod
    {
        OneWeek = 0,
        OneMonth = 1,
        ThreeMonths = 2,
        All = 3
    }
}
