/*
 * Numbered zero to two, with Draft at zero as the default.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public enum ObservationStatus
    {
        Draft = 0,
        Unpublished = 1,
        Published = 2
    }
}
