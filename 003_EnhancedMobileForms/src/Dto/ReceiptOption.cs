/*
 * Print is zero and the default, and Email is one.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public enum ReceiptOption
    {
        Print = 0,

        Email = 1
    }
}
