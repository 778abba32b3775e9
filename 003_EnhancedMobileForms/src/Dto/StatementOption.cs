/*
 * Statement delivery choice; only the integers 0, 4 and 8 map to named members.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public enum StatementOption
    {
        None = 0,
        Print = 4,
        Email = 8
    }
}
