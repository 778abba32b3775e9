// Stand-in for MvvmCross's localisation (written from this app's calls; the app imports
// MvvmCross.Localization but calls nothing in it).
namespace MvvmCross.Localization
{
    public interface IMvxTextProvider
    {
        string GetText(string namespaceKey, string typeKey, string name);
    }
}
