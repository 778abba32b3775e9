using System;

namespace Enhanced.Mobile.Contracts
{
    /// <summary>
    /// The server addresses the app talks to.
    /// </summary>
    public interface IEndpointService
    {
        Uri ApiUri { get; }

        Uri ExternalStoreUri { get; }

        Uri ODataUri { get; }

        Uri WebUIUri { get; }
    }
}
