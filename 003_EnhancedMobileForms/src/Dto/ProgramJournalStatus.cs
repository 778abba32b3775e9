/*
 * Explicit values zero to six, with WhoKnows1 at zero as the default.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public enum ProgramJournalStatus
    {
        WhoKnows1 = 0,
        MissingInAction = 1,
        Published = 2,
        Unpublished = 3,
        WhoKnows2 = 4,
        ConvertedToObservation = 5,
        Deleted = 6,
    }
}
