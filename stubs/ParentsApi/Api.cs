// Stand-in for the provider's servers: the REST endpoints the app calls (web UI API, notification
// hub, payment details API, parents API), the hosted direct-debit pages and the stand-in's own
// test hooks. Answers are written with Json.NET and the app's NodaTime settings, as the app reads
// them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Dto.Centres;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using NodaTime;

namespace ParentsApi
{
    public static class Api
    {
        /// <summary>A blank 1x1 PNG, the picture behind every image id.</summary>
        private static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

        public static IResult Json(object value) => Results.Text(JsonConvert.SerializeObject(value, Store.Json), "application/json");

        private static async Task<T> Body<T>(HttpRequest request)
        {
            using (var reader = new StreamReader(request.Body))
            {
                return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync(), Store.Json);
            }
        }

        public static ParentRecord Caller(HttpContext context) => (ParentRecord)context.Items["parent"];

        private static DateOnly Day(string text) => DateOnly.ParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture);

        public static void MapApi(this WebApplication app, Store store)
        {
            IResult Locked(Func<IResult> answer)
            {
                lock (store.Gate)
                {
                    return answer();
                }
            }

            void Provider(int providerId)
            {
                if (providerId != store.Seed.Provider.Id)
                {
                    throw new StatusException(404, "No such provider.");
                }
            }

            ApiChild Child(HttpContext context, int childId) => store.ChildrenOf(Caller(context)).FirstOrDefault(c => c.ChildId == childId)
                                                                 ?? throw new StatusException(404, "No such child.");

            // ---- web UI API ----
            app.MapGet("/api/Feature/enabled", (string name) =>
                Results.Text(store.Seed.Features.TryGetValue(name ?? string.Empty, out var on) && on ? "true" : "false", "application/json"));

            app.MapGet("/api/RollAvailabilities/GetRollAvailabilities", (HttpContext context, int childId, int rollId, string startDate, string endDate) => Locked(() =>
            {
                Child(context, childId);
                if (!store.Rolls.ContainsKey(rollId))
                {
                    throw new StatusException(404, "No such roll.");
                }

                var answer = new Dictionary<DateTimeOffset, RollAvailability>();
                for (var day = Day(startDate); day <= Day(endDate) && answer.Count < 400; day = day.AddDays(1))
                {
                    answer[new DateTimeOffset(day.ToDateTime(TimeOnly.MinValue), TimeSpan.Zero)] = store.Availability(rollId, day, childId);
                }

                return Json(answer);
            }));

            app.MapPost("/api/RollEntries/TryRollEntryChanges", async (HttpContext context) =>
            {
                var changes = await Body<RollEntryChange[]>(context.Request);
                return Locked(() => Json(changes.Select(change =>
                {
                    Child(context, change.ChildId);
                    if (!store.Rolls.ContainsKey(change.RollId))
                    {
                        throw new StatusException(404, "No such roll.");
                    }

                    var day = new DateOnly(change.Date.Year, change.Date.Month, change.Date.Day);
                    return new RollEntryChangeResult
                    {
                        RollId = change.RollId, ChildId = change.ChildId, Date = new LocalDate(day.Year, day.Month, day.Day).AtMidnight().WithOffset(Offset.Zero),
                        Result = store.TryChange(change.RollId, change.ChildId, day, change.FeeVariant),
                        RollAvailability = store.Availability(change.RollId, day, change.ChildId),
                    };
                }).ToList()));
            });

            app.MapGet("/api/Images", (int imageId, string size) =>
                store.ImageIds.Contains(imageId) ? Results.Bytes(BlankPng, "image/png") : Results.NotFound());

            app.MapGet("/api/Notifications", (HttpContext context) => Locked(() =>
            {
                var parent = Caller(context);
                return Json(new Notifications
                {
                    DailyJournalNotifications = parent.DailyJournals, ObservationNotifications = parent.Observations,
                    CasualBookingAvailabilityNotifications = parent.CasualBookingAvailability,
                });
            }));

            app.MapPost("/api/Notifications", async (HttpContext context) =>
            {
                var notifications = await Body<Notifications>(context.Request);
                return Locked(() =>
                {
                    var parent = Caller(context);
                    parent.DailyJournals = notifications.DailyJournalNotifications ?? parent.DailyJournals;
                    parent.Observations = notifications.ObservationNotifications ?? parent.Observations;
                    parent.CasualBookingAvailability = notifications.CasualBookingAvailabilityNotifications ?? parent.CasualBookingAvailability;
                    return Results.Ok();
                });
            });

            // ---- notification hub ----
            app.MapGet("/api/NotificationHub/NotificationFrequency", (HttpContext context) => Locked(() => Json(Caller(context).Frequency)));

            app.MapPost("/api/NotificationHub/NotificationFrequency", async (HttpContext context) =>
            {
                var form = await context.Request.ReadFormAsync();
                if (!Enum.TryParse<NotificationFrequency>(form["notificationFrequency"], true, out var frequency) || !Enum.IsDefined(frequency))
                {
                    return Results.BadRequest();
                }

                return Locked(() =>
                {
                    Caller(context).Frequency = frequency;
                    return Results.Ok();
                });
            });

            app.MapPost("/api/NotificationHub/CreateRegistration", (HttpContext context) => Locked(() =>
            {
                var registration = new Registration { RegistrationId = Guid.NewGuid().ToString("N"), User = Caller(context).Seed.User };
                store.Registrations[registration.RegistrationId] = registration;
                return Results.Text(registration.RegistrationId, "text/plain");
            }));

            app.MapPost("/api/NotificationHub/CreateOrUpdateRegistration", async (HttpContext context) =>
            {
                var request = await Body<Registration>(context.Request);
                return Locked(() =>
                {
                    // An unknown (expired or deleted) registration is gone: the app then creates a new one.
                    if (request.RegistrationId == null || !store.Registrations.TryGetValue(request.RegistrationId, out var registration)
                                                       || registration.User != Caller(context).Seed.User)
                    {
                        return Results.StatusCode(410);
                    }

                    registration.DeviceToken = request.DeviceToken;
                    registration.NotificationVendor = request.NotificationVendor;
                    return Results.Ok();
                });
            });

            app.MapPost("/api/NotificationHub/DeleteRegistration", async (HttpContext context) =>
            {
                var request = await Body<Registration>(context.Request);
                return Locked(() =>
                {
                    if (request.RegistrationId != null && store.Registrations.TryGetValue(request.RegistrationId, out var registration)
                                                       && registration.User == Caller(context).Seed.User)
                    {
                        store.Registrations.Remove(request.RegistrationId);
                    }

                    return Results.Ok();
                });
            });

            // ---- payment details API (legacy, across centres) ----
            IEnumerable<Account> AccountsOf(HttpContext context)
            {
                var families = store.FamiliesOf(Caller(context)).ToList();
                return store.Accounts.Where(a => families.Any(f => f.Id == a.FamilyId && f.Services.Contains(a.ServiceId)));
            }

            Account AccountOf(HttpContext context, int accountId) => AccountsOf(context).FirstOrDefault(a => a.Id == accountId)
                                                                     ?? throw new StatusException(404, "No such payment method.");

            app.MapGet("/api/PaymentDetails/HasPaymentMethodDetails", (HttpContext context) => Locked(() =>
            {
                var any = AccountsOf(context).Any();
                return Json(new HasPaymentDetailsResultDto { HasPaymentMethodDetails = any, Message = any ? null : "Unable to view payment details" });
            }));

            app.MapGet("/api/PaymentDetails/GetPaymentMethodDetails", (HttpContext context) => Locked(() => Json(new GetPaymentMethodDetailsResultDto
            {
                PaymentDetails = AccountsOf(context).Select(a => new PaymentDetailsDto
                {
                    GatewayAccountId = a.Id, ServiceName = store.ServiceSeeds[a.ServiceId].Name, PaymentMethod = a.Method, AccountName = a.Name,
                    AccountNumber = a.Number,
                }).ToList(),
            })));

            app.MapGet("/api/PaymentDetails/GetPaymentMethodUpdateRequest", (HttpContext context, int gatewayAccountId, string completionUrl) => Locked(() =>
                Json(new UpdatePaymentMethodResultDto
                {
                    RedirectUrl = HostedPage(context, new Ticket { AccountId = AccountOf(context, gatewayAccountId).Id, Success = completionUrl }),
                })));

            app.MapPost("/api/PaymentDetails/UpdatePaymentMethodDetails", async (HttpContext context) =>
            {
                var request = await Body<PaymentDetailsDto>(context.Request);
                return Locked(() =>
                {
                    var account = AccountOf(context, request.GatewayAccountId);
                    if (account.Pending != null)
                    {
                        (account.Method, account.Number) = account.Pending.Value;
                        account.Pending = null;
                    }

                    return Json(new { });
                });
            });

            // ---- hosted direct-debit pages (no renderer: they answer at once with a redirect) ----
            string HostedPage(HttpContext context, Ticket ticket)
            {
                var id = Guid.NewGuid().ToString("N");
                store.Tickets[id] = ticket;
                return $"{context.Request.Scheme}://{context.Request.Host}/directdebit/{id}";
            }

            app.MapGet("/directdebit/{id}", (string id) => Locked(() =>
            {
                if (!store.Tickets.TryGetValue(id, out var ticket))
                {
                    return Results.NotFound();
                }

                // The billing service is not paid for here: it fails unless a test said otherwise.
                if (!store.BillingSucceeds)
                {
                    return ticket.Failure != null
                        ? Results.Redirect(ticket.Failure)
                        : Results.Content("<html><body><p>Your payment details could not be saved.</p></body></html>", "text/html");
                }

                var account = ticket.AccountId != null ? store.Accounts.First(a => a.Id == ticket.AccountId) : null;
                if (account == null)
                {
                    account = store.Accounts.FirstOrDefault(a => a.FamilyId == ticket.FamilyId && a.ServiceId == ticket.ServiceId);
                    if (account == null)
                    {
                        store.Accounts.Add(account = new Account { Id = store.Accounts.Max(a => a.Id) + 1, FamilyId = ticket.FamilyId.Value, ServiceId = ticket.ServiceId.Value });
                    }

                    (account.Method, account.Name, account.Number) = ("BankAccount", ticket.Name, $"***-*** ****{account.Id % 10000:D4}");
                }
                else
                {
                    account.Pending = ("CreditCard", $"**** **** **** {Random.Shared.Next(1000, 10000)}");
                    if (ticket.ApplyAtOnce)
                    {
                        (account.Method, account.Number) = account.Pending.Value;
                        account.Pending = null;
                    }
                }

                return Results.Redirect(ticket.Success);
            }));

            // ---- parents API ----
            app.MapGet("/api/v1/parents/GetServices", (HttpContext context) => Locked(() =>
            {
                var families = store.FamiliesOf(Caller(context)).ToList();
                return Json(new GetParentServicesResultDto
                {
                    HasPartialServices = false,
                    FamilyServices = families.SelectMany(f => f.Services).Distinct().Select(s => new FamilyServiceDto
                    {
                        ProviderId = store.Seed.Provider.Id, ServiceName = store.ServiceSeeds[s].Name, ServiceId = Store.G(1, s), ServiceQikKidsId = s,
                        IsEnterprise = store.ServiceSeeds[s].Enterprise,
                        Families = families.Where(f => f.Services.Contains(s)).Select(f => new FamilyDto { FamilyId = Store.G(2, f.Id), FamilyQikKidsId = f.Id, Name = f.Name }).ToList(),
                    }).ToList(),
                });
            }));

            const string Family = "/api/v1/providers/{providerId:int}/services/{serviceId:guid}/families/{familyId:guid}";

            FamilyRecord FamilyOf(HttpContext context, int providerId, Guid serviceId, Guid familyId)
            {
                Provider(providerId);
                return store.Family(Caller(context), familyId, serviceId);
            }

            ContactDto ContactOf(FamilyRecord family, Guid contactId) => family.Contacts.FirstOrDefault(c => c.ContactId == contactId)
                                                                           ?? throw new StatusException(404, "No such contact.");

            app.MapGet(Family + "/contacts", (HttpContext context, int providerId, Guid serviceId, Guid familyId) => Locked(() =>
                Json(new GetContactDetailsDto { Contacts = FamilyOf(context, providerId, serviceId, familyId).Contacts })));

            app.MapPut(Family + "/contacts/{contactId:guid}", async (HttpContext context, int providerId, Guid serviceId, Guid familyId, Guid contactId) =>
            {
                var update = await Body<UpdateContactDto>(context.Request);
                return Locked(() =>
                {
                    var contact = ContactOf(FamilyOf(context, providerId, serviceId, familyId), contactId);
                    if (string.IsNullOrWhiteSpace(update?.FirstName) || string.IsNullOrWhiteSpace(update.LastName))
                    {
                        return Results.BadRequest("A first and a last name are needed.");
                    }

                    contact.FirstName = update.FirstName;
                    contact.LastName = update.LastName;
                    contact.Relationship = update.Relationship;
                    contact.Email = update.Email;
                    contact.Mobile = update.Mobile;
                    contact.HomePhone = update.HomePhone;
                    contact.WorkPhone = update.WorkPhone;
                    contact.HomeAddress = update.HomeAddress ?? new AddressDto();
                    return Results.Ok();
                });
            });

            app.MapPut(Family + "/contacts/{contactId:guid}/authorisations", async (HttpContext context, int providerId, Guid serviceId, Guid familyId, Guid contactId) =>
            {
                var authorisations = await Body<ChildAuthorisationDto[]>(context.Request);
                return Locked(() =>
                {
                    var contact = ContactOf(FamilyOf(context, providerId, serviceId, familyId), contactId);
                    foreach (var update in authorisations)
                    {
                        var kept = contact.ChildAuthorisations.FirstOrDefault(a => a.ChildId == update.ChildId)
                                   ?? throw new StatusException(400, "The contact has no authorisations for that child.");
                        (kept.Emergency, kept.Collection, kept.Medical, kept.Excursion) = (update.Emergency, update.Collection, update.Medical, update.Excursion);
                    }

                    return Results.Ok();
                });
            });

            app.MapGet("/api/v1/providers/{providerId:int}/services/{serviceId:guid}/Bookings",
                (HttpContext context, int providerId, Guid serviceId, Guid familyId, string fromDate, string toDate) => Locked(() =>
                {
                    var family = FamilyOf(context, providerId, serviceId, familyId);
                    var service = store.ServiceId(serviceId);
                    var (from, to, today) = (Day(fromDate), Day(toDate), store.Today(service));
                    return Json(new GetRollBookingDetailsDto
                    {
                        ParentActionButtonsEnabled = true,
                        RollBookings = store.Entries
                            .Where(e => family.ChildIds.Contains(e.ChildId) && store.RollSeeds[e.RollId].Service == service && e.Date >= from && e.Date <= to)
                            .OrderBy(e => e.Date).ThenBy(e => store.Children[e.ChildId].GivenName)
                            .Select(e => new RollBookingDto
                            {
                                RollBookingId = e.Id, ChildId = Store.G(3, e.ChildId), FirstName = store.Children[e.ChildId].GivenName,
                                RollName = store.Rolls[e.RollId].Name, Date = e.Date.ToDateTime(TimeOnly.MinValue),
                                BookingStatus = e.Absent ? BookingStatus.Absent : BookingStatus.Booked,
                                Action = e.Absent || e.Date < today ? AllowableAction.NonVisible : e.Date == today ? AllowableAction.ContactCentre : AllowableAction.MarkAbsent,
                            }).ToList(),
                    });
                }));

            app.MapPost("/api/v1/providers/{providerId:int}/services/{serviceId:guid}/bookings/markAbsent", async (HttpContext context, int providerId, Guid serviceId) =>
            {
                var request = await Body<MarkAbsentRequest>(context.Request);
                return Locked(() =>
                {
                    var family = FamilyOf(context, providerId, serviceId, request.FamilyId);
                    var service = store.ServiceId(serviceId);
                    var entry = store.Entries.FirstOrDefault(e => e.Id == request.RollBookingId && family.ChildIds.Contains(e.ChildId)
                                                                  && store.RollSeeds[e.RollId].Service == service)
                                ?? throw new StatusException(404, "No such booking.");
                    if (entry.Absent || entry.Date < store.Today(service))
                    {
                        return Results.BadRequest("The booking cannot be marked absent.");
                    }

                    entry.Variant = FeeVariant.StdAbs;
                    return Results.Ok();
                });
            });

            app.MapGet("/api/v1/Centres", (HttpContext context) => Locked(() =>
                Json(new GetCentreDetailListingDto { Centres = store.ServicesOf(Caller(context)).Select(store.Centre).ToList() })));

            app.MapGet("/api/v1/Centres/providers/{providerId:int}/services/{serviceId:guid}", (int providerId, Guid serviceId) => Locked(() =>
            {
                Provider(providerId);
                return Json(new GetCentreDetailDto { Service = store.Centre(store.ServiceId(serviceId)) });
            }));

            app.MapGet("/api/v1/Centres/search", (string searchTerm) => Locked(() =>
            {
                var term = (searchTerm ?? string.Empty).Trim();
                return Json(new GetCentresQueryResponse
                {
                    Centres = term.Length == 0 ? new List<ServiceDto>() : store.ServiceSeeds.Values
                        .Where(s => new[] { s.Name, s.Suburb, s.Postcode }.Any(t => t != null && t.Contains(term, StringComparison.OrdinalIgnoreCase)))
                        .Select(s => store.Centre(s.Id)).ToList(),
                });
            }));

            app.MapPost("/api/v1/providers/{providerId:int}/services/{serviceId:int}/FamilyProviders/LinkFamilyByCentre", (HttpContext context, int providerId, int serviceId) => Locked(() =>
            {
                Provider(providerId);
                if (!store.ServiceSeeds.ContainsKey(serviceId))
                {
                    throw new StatusException(404, "No such service.");
                }

                return Json(new LinkFamilyByCentreResultDto { UserIsPrimaryContact = store.Link(Caller(context), serviceId) });
            }));

            app.MapGet(Family + "/payments/paymentDetails", (HttpContext context, int providerId, Guid serviceId, Guid familyId) => Locked(() =>
            {
                var family = FamilyOf(context, providerId, serviceId, familyId);
                var service = store.ServiceId(serviceId);
                var account = store.Accounts.FirstOrDefault(a => a.FamilyId == family.Id && a.ServiceId == service);
                return Json(account == null
                    ? new GetPaymentDetailsDto()
                    : new GetPaymentDetailsDto
                    {
                        HasPaymentDetails = true, PaymentGatewayAccountId = account.Id, PaymentMethod = account.Method, AccountName = account.Name,
                        AccountNumber = account.Number,
                    });
            }));

            app.MapGet(Family + "/payments/billingTerms", (HttpContext context, int providerId, Guid serviceId, Guid familyId) => Locked(() =>
            {
                FamilyOf(context, providerId, serviceId, familyId);
                var service = store.ServiceSeeds[store.ServiceId(serviceId)];
                return Json(new GetBillingTermResultDto { BillingTerms = service.BillingTerms, BillingFrequency = service.BillingFrequency });
            }));

            app.MapGet("/api/v1/centres/providers/{providerId:int}/services/{serviceId:guid}/DirectDebitConfig", (int providerId, Guid serviceId) => Locked(() =>
            {
                Provider(providerId);
                var service = store.ServiceSeeds[store.ServiceId(serviceId)];
                return Json(new GetDirectDebitConfigResponseDto
                {
                    DirectDebitEnabled = service.DirectDebit, TermsAndConditions = service.Terms,
                    FeesAndCharges = (service.Fees ?? new Dictionary<string, string>()).Select(f => new FeeAndChargeDto { FieldName = f.Key, FieldValue = f.Value }).ToList(),
                });
            }));

            app.MapGet(Family + "/payments/directDebitRequestUrl", (HttpContext context, int providerId, Guid serviceId, Guid familyId, string firstName,
                string lastName, string successRedirect, string failureRedirect) => Locked(() =>
            {
                var family = FamilyOf(context, providerId, serviceId, familyId);
                return Json(new GetDirectDebitRequestUrlDto
                {
                    DirectDebitRequestUrl = new Uri(HostedPage(context, new Ticket
                    {
                        FamilyId = family.Id, ServiceId = store.ServiceId(serviceId), Name = $"{firstName} {lastName}".Trim(), Success = successRedirect,
                        Failure = failureRedirect,
                    })),
                });
            }));

            app.MapGet(Family + "/payments/updateDirectDebitRequestUrl", (HttpContext context, int providerId, Guid serviceId, Guid familyId,
                bool providerIsEnterprise, string successRedirect, string failureRedirect, int paymentGatewayAccountId) => Locked(() =>
            {
                var family = FamilyOf(context, providerId, serviceId, familyId);
                var account = store.Accounts.FirstOrDefault(a => a.Id == paymentGatewayAccountId && a.FamilyId == family.Id)
                              ?? throw new StatusException(404, "No such payment method.");
                return Json(new GetDirectDebitRequestUrlDto
                {
                    // An enterprise provider's page ends at the app's completion address, and the app then confirms the update.
                    DirectDebitRequestUrl = new Uri(HostedPage(context, new Ticket
                    {
                        AccountId = account.Id, Success = successRedirect, Failure = failureRedirect, ApplyAtOnce = !providerIsEnterprise,
                    })),
                });
            }));

            // ---- the stand-in's own hooks, for tests ----
            app.MapPost("/standin/billing", (bool succeed) => Locked(() =>
            {
                store.BillingSucceeds = succeed;
                return Results.Ok();
            }));

            app.MapPost("/standin/minimum-app-version", (string version) => Locked(() =>
            {
                store.MinimumAppVersion = string.IsNullOrWhiteSpace(version) ? null : version;
                return Results.Ok();
            }));

            app.MapGet("/standin/registrations", () => Locked(() => Json(store.Registrations.Values.ToList())));
        }
    }
}
