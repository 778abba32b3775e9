using System.Threading;
using System.Threading.Tasks;

namespace Enhanced.Mobile.Contracts
{
    public interface IFeatureService
    {
        /// <summary>
        /// Whether the server has the named feature switched on.
        /// </summary>
        Task<bool> GetFeature(CancellationToken cancellationToken, string name);
    }
}
