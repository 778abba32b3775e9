/*
 * Checks that EnrolContentAvailableService stops reporting a service as taking enrolments once
 * SignedOut fires and the service refreshes. This means the answer built for one parent does not
 * carry over to the next one who signs in.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Providers;
using NSubstitute;
using Xunit;

namespace Enhanced.Mobile.Tests.Core
{
    public class EnrolContentAvailableServiceTests
    {
        [Fact]
        public async Task A_sign_out_forgets_which_services_take_enrolments_before_a_parent_without_enrol_access_signs_in()
        {
            var authenticationService = Substitute.For<IAuthenticationService>();
            var service = new EnrolContentAvailableService(authenticationService, Substitute.For<IUnitOfWork>());
            var child = new ApiChild { Services = new List<ApiService> { new ApiService { EnrolEnabled = true, SupportId = "12-345" } } };
            // Only the SupportId "12-345" on an enrol-enabled service links this child to the
            // IsServiceEnrol(12, 345) check, which must be true before sign-out.
            service.ChildRolls = new[] { child }.ToLookup(c => c, _ => new ApiRoll());
            Assert.True(service.IsServiceEnrol(12, 345));

            // Raise.Event fires the substitute's SignedOut event with no sender data, just as a
            // real sign-out notification would reach the service.
            authenticationService.SignedOut += Raise.Event();
            await service.RefreshAsync(Task.CompletedTask, CancellationToken.None);

            Assert.False(service.IsServiceEnrol(12, 345));
        }
    }
}
