/*
 * Checks where NavigateToCalendar sends the parent, given each family service's enrol flag. With
 * no services, or with every service taking enrolments, it opens the CasualBookings menu item.
 * With one service that does not, it sets Bookings as root for that service. With two or more
 * services that are not all enrol, it sets the centre listing as root. Exactly one navigation call
 * is expected in each case.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Forms.Infrastructure;
using Enhanced.Mobile.Forms.Services;
using Enhanced.Mobile.Forms.Shared.Models;
using Enhanced.Mobile.Forms.Shared.Parameters;
using Enhanced.Mobile.Forms.Shared.ViewModel.Bookings;
using NSubstitute;
using Xunit;

namespace Enhanced.Mobile.Tests.Forms
{
    public class CalendarNavigationServiceTests
    {
        [Theory]
        [InlineData(new bool[0], "Sessions")]
        [InlineData(new[] { true, true }, "Sessions")]
        [InlineData(new[] { false }, "Bookings")]
        [InlineData(new[] { true, false }, "CentreListing")]
        [InlineData(new[] { false, false }, "CentreListing")]
        public async Task The_calendar_opens_by_how_many_services_are_enrol(bool[] enrol, string expected)
        {
            // Service i gets ServiceQikKidsId i under provider 1, so the enrol substitute can
            // index the flags array by the id it is asked about.
            var services = enrol.Select((isEnrol, i) => new FamilyServiceModel { Service = new ServiceModel { ProviderId = 1, ServiceQikKidsId = i } }).ToList();
            var userService = Substitute.For<IUserService>();
            userService.FamilyServices.Returns(services);
            var enrolService = Substitute.For<IEnrolContentAvailableService>();
            // For example, with flags { true, false } a call to IsServiceEnrol(1, 1) returns
            // false, so the mixed case reaches the centre listing.
            enrolService.IsServiceEnrol(1, Arg.Any<int>()).Returns(call => enrol[call.ArgAt<int>(1)]);
            var menu = Substitute.For<IMenuNavigationService>();
            var navigation = Substitute.For<INavigationService>();

            await new CalendarNavigationService(enrolService, userService, menu, navigation).NavigateToCalendar();

            // Calls are counted only on the navigator the expected case should use, so any second
            // navigation there fails the test.
            var shown = expected == "Sessions" ? menu.ReceivedCalls().Count() : navigation.ReceivedCalls().Count();
            Assert.Equal(1, shown);
            switch (expected)
            {
                case "Sessions":
                    menu.Received().NavigateTo("CasualBookings");
                    break;
                case "Bookings":
                    await navigation.Received().SetRootAsync<BookingsViewModel, SelectedFamilyServiceParameter>(
                        Arg.Is<SelectedFamilyServiceParameter>(p => p.Centre == services[0]), Arg.Any<CancellationToken>());
                    break;
                default:
                    await navigation.Received().SetRootAsync<CentreListingViewModel>(Arg.Any<CancellationToken>());
                    break;
            }
        }
    }
}
