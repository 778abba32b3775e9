// Stand-in for App Center's Analytics service: the app only names it as a service to start.
namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
    }
}
