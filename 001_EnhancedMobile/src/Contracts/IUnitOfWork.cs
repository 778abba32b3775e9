using System.Threading.Tasks;
using Simple.OData.Client;

namespace Enhanced.Mobile.Contracts
{
    public interface IUnitOfWork
    {
        /// <summary>
        /// The OData client of the signed-in user, built on first use.
        /// </summary>
        Task<ODataClient> GetOdataClientAsync();
    }
}
