using System;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Forms.Contracts;

namespace Enhanced.Mobile.Extensions
{
    public static class AuthenticationServiceExtensions
    {
        /// <summary>
        /// Runs work for the signed-in user with a token that is cancelled as soon as the user
        /// starts signing out, so no work for the previous user goes on after it.
        /// </summary>
        public static async Task ExecuteWithCancellationTokenAsync(this IAuthenticationService authenticationService, Func<CancellationToken, Task> func)
        {
            await authenticationService.ExecuteWithCancellationTokenAsync(async cancellationToken =>
            {
                await func(cancellationToken);
                return true;
            });
        }

        public static async Task<TResult> ExecuteWithCancellationTokenAsync<TResult>(this IAuthenticationService authenticationService, Func<CancellationToken, Task<TResult>> func)
        {
            using (var cancellationTokenSource = new CancellationTokenSource())
            {
                EventHandler<SigningOutEventArgs> onSigningOut = (sender, eventArgs) => cancellationTokenSource.Cancel();
                authenticationService.SigningOut += onSigningOut;
                try
                {
                    return await func(cancellationTokenSource.Token);
                }
                finally
                {
                    authenticationService.SigningOut -= onSigningOut;
                }
            }
        }
    }
}
