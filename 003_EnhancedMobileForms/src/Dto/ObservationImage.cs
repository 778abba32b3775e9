/*
 * An Image attached to one observation through its Observation navigation.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public class ObservationImage : Image
    {
        #region Navigation

        public virtual Observation Observation { get; set; }

        #endregion
    }
}
