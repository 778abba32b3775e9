/*
 * Carries the string value handed to the second page's view model when it is initialised.
 */
using Enhanced.Mobile.Forms.Infrastructure;

namespace Enhanced.Mobile.Forms.Sample
{
    public class SecondPageParams : IViewModelParameters
    {
        public string SomeValue { get; set; }
    }
}
