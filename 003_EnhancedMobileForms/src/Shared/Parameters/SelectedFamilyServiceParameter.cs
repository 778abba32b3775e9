/*
 * Wraps a family service model as a view-model parameter; the private setter is used only by the
 * constructor, so the value stays fixed afterwards.
 */
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Shared.Models;

namespace Enhanced.Mobile.Forms.Shared.Parameters
{
    public class SelectedFamilyServiceParameter : IViewModelParameters
    {
        /// <summary>
        /// Gets the Selected Family Service Model parameter.
        /// </summary>
        public FamilyServiceModel Centre { get; private set; }

        public SelectedFamilyServiceParameter(FamilyServiceModel centre)
        {
            this.Centre = centre;
        }
    }
}
