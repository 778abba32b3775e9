// Stand-in for Simple.OData.Client's INameMatchResolver, written from this app's calls: the app sets
// its own resolver on ODataClientSettings.NameMatchResolver.
namespace Simple.OData.Client
{
    /// <summary>
    /// Decides which entity set of the service a typed request goes to. The client asks it with
    /// each entity set name that the service's $metadata lists (<paramref name="actualName"/>)
    /// against the CLR type name of the request (<paramref name="requestedName"/>, e.g. "ApiRoll"),
    /// then against that name pluralised ("ApiRolls"), and last matches the set's entity type name
    /// against the CLR type name. The first set it accepts is used.
    /// </summary>
    public interface INameMatchResolver
    {
        bool IsMatch(string actualName, string requestedName);
    }
}
