/*
 * Declares session sign-in, sign-out and token access. It has events around signing in and out,
 * and URLs for the sign-in flow and its callbacks.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Enhanced.Mobile.Forms.Contracts
{
    public interface IAuthenticationService
    {
        /// <summary>
        /// Nullable, so callers must handle a third state besides true and false.
        /// </summary>
        bool? IsAuthenticated { get; }

        Task<string> GetAuthenticationTokenAsync(CancellationToken cancellationToken);
        Task<bool> TryAuthenticateUser();
        Task<bool> SignInAsync(string authorisationCode, CancellationToken cancellationToken);

        event EventHandler SignedIn;
        event EventHandler SignedOut;
        event EventHandler<SigningOutEventArgs> SigningOut;

        Task<bool> SignOut(CancellationToken exemptedCancellationToken);

        Task<Uri> GetSignInUrl();

        Uri GetSignInCallbackUrl();

        bool HasEnrolAccess();

        Uri ErrorCallbackUrl { get; }
    }
}
