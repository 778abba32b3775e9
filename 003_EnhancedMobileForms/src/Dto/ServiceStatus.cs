/*
 * Lifecycle states of a service, numbered 0 to 4 from Opening through Deleted.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public enum ServiceStatus
    {
        Opening = 0,
        Open = 1,
        Closing = 2,
        Closed = 3,
        Deleted = 4
    }
}
