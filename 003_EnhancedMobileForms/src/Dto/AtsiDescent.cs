/*
 * Descent options with NotStated at zero, so an unset value reads as NotStated.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public enum AtsiDescent
    {
        NotStated = 0,
        AboriginalNotTorresStraitIslander = 1,
        TorresStraitIslanderNotAboriginal = 2,
        AboriginalAndTorresStraitIslander = 3,
        NotAboriginalNorTorresStraitIslander = 4
    }
}
