// Stand-in for the provider's servers: the data they hold, in memory, built from seed.json at
// start (dates are laid out from the current week, so the data never goes stale), and the rules
// that change it (bookings, absences, contacts, linked centres, payment methods, notifications).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Enhanced.Mobile.Forms.Dto;
using Enhanced.Mobile.Forms.Dto.Centres;
using Newtonsoft.Json;
using NodaTime;
using NodaTime.Serialization.JsonNet;

namespace ParentsApi
{
    /// <summary>An answer other than 200, thrown by a rule and written by the program.</summary>
    public sealed class StatusException : Exception
    {
        public StatusException(int statusCode, string message = null) : base(message) => StatusCode = statusCode;

        public int StatusCode { get; }
    }

    public sealed class FamilyRecord
    {
        public int Id;
        public string Name;
        public List<int> Services = new List<int>();
        public List<int> ChildIds = new List<int>();
        public List<ContactDto> Contacts = new List<ContactDto>();
    }

    public sealed class ParentRecord
    {
        public SeedParent Seed;
        public bool DailyJournals, Observations, CasualBookingAvailability;
        public NotificationFrequency Frequency;
    }

    /// <summary>One child booked on one roll for one day (an absence keeps its entry).</summary>
    public sealed class Entry
    {
        public Guid Id = Guid.NewGuid();
        public int ChildId, RollId, FeeTypeId;
        public DateOnly Date;
        public FeeVariant Variant = FeeVariant.Normal;
        public bool Permanent;

        public bool Absent => Variant.ToString().Contains("Abs");
    }

    public sealed class Account
    {
        public int Id, FamilyId, ServiceId;
        public string Method, Name, Number;
        /// <summary>An update made on the hosted page, kept until the app confirms it.</summary>
        public (string Method, string Number)? Pending;
    }

    /// <summary>What a hosted direct-debit page was opened for.</summary>
    public sealed class Ticket
    {
        public int? AccountId, FamilyId, ServiceId;
        public string Name, Success, Failure;
        public bool ApplyAtOnce;
    }

    public sealed class Store
    {
        public static readonly JsonSerializerSettings Json = new JsonSerializerSettings().ConfigureForNodaTime(DateTimeZoneProviders.Tzdb);

        public readonly object Gate = new object();
        public readonly Seed Seed;
        public readonly Dictionary<int, SeedService> ServiceSeeds;
        public readonly Dictionary<int, SeedRoll> RollSeeds;
        public readonly Dictionary<int, ApiService> Services = new Dictionary<int, ApiService>();
        public readonly Dictionary<int, ApiRoll> Rolls = new Dictionary<int, ApiRoll>();
        public readonly Dictionary<int, FeeType> FeeTypes = new Dictionary<int, FeeType>();
        public readonly Dictionary<int, ApiChild> Children = new Dictionary<int, ApiChild>();
        public readonly List<DailyJournal> Journals = new List<DailyJournal>();
        public readonly List<Observation> Observations = new List<Observation>();
        public readonly HashSet<int> ImageIds = new HashSet<int>();
        public readonly List<FamilyRecord> Families = new List<FamilyRecord>();
        public readonly List<ParentRecord> Parents;
        public readonly List<Entry> Entries = new List<Entry>();
        public readonly List<Account> Accounts = new List<Account>();
        public readonly Dictionary<string, Registration> Registrations = new Dictionary<string, Registration>();
        public readonly Dictionary<string, Ticket> Tickets = new Dictionary<string, Ticket>();
        public bool BillingSucceeds;
        public string MinimumAppVersion;

        public Store(string seedPath)
        {
            Seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(seedPath), Json);
            ServiceSeeds = Seed.Services.ToDictionary(s => s.Id);
            RollSeeds = Seed.Rolls.ToDictionary(r => r.Id);
            foreach (var s in Seed.Services)
            {
                Services[s.Id] = new ApiService
                {
                    ServiceId = s.Id, Name = s.Name, SupportId = $"{Seed.Provider.Id}-{s.Id}",
                    StreetAddress = new Address { Building = s.Building, Street = s.Street, Suburb = s.Suburb, State = s.State, Postcode = s.Postcode },
                    ObvitroEnabled = true, EnrolEnabled = s.Enrol, CasualBookingCancellationNoticePeriod = s.CasualNotice,
                    CasualBookingFutureWeeksLimit = 52, CasualBookingTermsAndConditions = s.CasualTerms, ShowAvailablePlaces = true,
                    PermanentBookingTermsAndConditions = s.PermanentTerms, PermanentBookingAllowCancellation = s.PermanentCancel,
                    PermanentBookingCancellationNoticePeriod = s.PermanentNotice, Rolls = new List<ApiRoll>(),
                };
            }

            foreach (var r in Seed.Rolls)
            {
                var roll = Rolls[r.Id] = new ApiRoll
                {
                    RollId = r.Id, Name = r.Name, Active = true, OpenFrom = TimeSpan.Parse(r.OpenFrom), Service = Services[r.Service],
                    IsCasualBookingEnabled = ServiceSeeds[r.Service].Enrol, BookingPatterns = new List<BookingPattern>(),
                };
                Services[r.Service].Rolls.Add(roll);
            }

            foreach (var f in Seed.FeeTypes)
            {
                FeeTypes[f.Id] = new FeeType
                {
                    FeeTypeId = f.Id, Name = f.Name, Active = true, Utilisation = f.Utilisation, ShowOnAllRolls = true, SyncId = G(5, f.Id),
                    Version = 1, Service = Services[f.Service], Rolls = Services[f.Service].Rolls.Cast<Roll>().ToList(),
                };
            }

            foreach (var f in Seed.Families)
            {
                var family = new FamilyRecord { Id = f.Id, Name = f.Name, Services = f.Services };
                foreach (var c in f.Children)
                {
                    family.ChildIds.Add(c.Id);
                    Children[c.Id] = new ApiChild
                    {
                        ChildId = c.Id, GivenName = c.Given, Surname = c.Surname, Gender = c.Gender, Active = true,
                        Services = f.Services.Select(s => Services[s]).ToList(), DailyJournals = new List<DailyJournal>(),
                        Observations = new List<Observation>(), Images = new List<ChildImage>(),
                    };
                }

                family.Contacts = f.Contacts.Select(c => new ContactDto
                {
                    ContactId = G(4, c.Id), FirstName = c.First, LastName = c.Last, Relationship = c.Rel, ContactTypeLabel = c.Type ?? string.Empty,
                    KioskAuthorisation = c.Kiosk, Email = c.Email, Mobile = c.Mobile, HomePhone = c.Home, WorkPhone = c.Work,
                    HomeAddress = c.Address ?? new AddressDto(),
                    ChildAuthorisations = c.Auth.Select(a => new ChildAuthorisationDto
                    {
                        ChildId = G(3, a.Key), ChildName = $"{Children[a.Key].GivenName} {Children[a.Key].Surname}",
                        Emergency = a.Value.Contains('E'), Collection = a.Value.Contains('C'), Medical = a.Value.Contains('M'), Excursion = a.Value.Contains('X'),
                    }).ToArray(),
                }).ToList();
                Families.Add(family);
            }

            Parents = Seed.Parents.Select(p => new ParentRecord
            {
                Seed = p, DailyJournals = Seed.Notifications.Daily, Observations = Seed.Notifications.Observations,
                CasualBookingAvailability = Seed.Notifications.Casual, Frequency = Seed.Notifications.Frequency,
            }).ToList();

            var items = Seed.FrameworkItems.ToDictionary(i => i.Key, i => new FrameworkSectionItem { FrameworkSectionItemId = i.Key, Name = i.Value });
            foreach (var j in Seed.Journals)
            {
                var journal = new DailyJournal
                {
                    DatabaseId = 1, DailyJournalId = j.Id, RollId = j.Roll, Roll = Rolls[j.Roll], Date = Ago(j), Title = j.Title,
                    Status = ProgramJournalStatus.Published, WhatHappened = j.Text, Reflection = j.Reflection, IntentionalTeaching = j.Teaching,
                    Children = j.Children.Select(c => Children[c]).ToList(),
                };
                journal.Images = j.Images.Select(i => new DailyJournalImage { DatabaseId = 1, ImageId = i, Date = journal.Date, DailyJournal = journal }).ToList();
                journal.Children.ForEach(c => c.DailyJournals.Add(journal));
                Journals.Add(journal);
                ImageIds.UnionWith(j.Images);
            }

            var linkId = 0;
            foreach (var o in Seed.Observations)
            {
                var observation = new Observation
                {
                    DatabaseId = 1, ObservationId = o.Id, Roll = Rolls[o.Roll], Date = Ago(o), Title = o.Title, Status = ObservationStatus.Published,
                    Observations = o.Text, Reflection = o.Reflection, IntentionalTeaching = o.Teaching, Children = o.Children.Select(c => Children[c]).ToList(),
                };
                observation.Images = o.Images.Select(i => new ObservationImage { DatabaseId = 1, ImageId = i, Date = observation.Date, Observation = observation }).ToList();
                observation.FrameworkSectionItems = o.Links.Select(l => new ObservationFrameworkSectionItem
                {
                    DatabaseId = 1, ObservationFrameworkSectionItemId = ++linkId, ChildId = l.Child, Comment = l.Comment,
                    Observation = observation, FrameworkSectionItem = items[l.Item], Child = Children[l.Child],
                }).ToList();
                observation.Children.ForEach(c => c.Observations.Add(observation));
                Observations.Add(observation);
                ImageIds.UnionWith(o.Images);
            }

            // Permanent bookings (each a weekly booking pattern of the roll) from eight weeks back
            // to a year ahead, then the one-off days.
            foreach (var b in Seed.Bookings)
            {
                var monday = Monday(b.Roll);
                var pattern = new BookingPattern
                {
                    BookingPatternId = Rolls.Values.Sum(r => r.BookingPatterns.Count) + 1, RollId = b.Roll, Mode = BookingPatternMode.Weekly,
                    Status = BookingPatternStatus.Placed, Active = true, StartDate = Offset(monday.AddDays(-56), b.Roll),
                    EndDate = Offset(monday.AddDays(7 * 53), b.Roll), CasualFeeTypeId = RollSeeds[b.Roll].CasualFee, CasualFeeVariant = FeeVariant.Normal,
                    SyncId = Guid.NewGuid(), Version = 1, Roll = Rolls[b.Roll], Children = new List<Child> { Children[b.Child] },
                };
                pattern.Days = b.Days.Select(d => new BookingPatternDay
                {
                    BookingPatternId = pattern.BookingPatternId, DayIdInt = d - 1, DayId = (DayId)(d - 1), FeeTypeId = b.Fee, FeeVariant = FeeVariant.Normal,
                    BookingPattern = pattern,
                }).ToList();
                Rolls[b.Roll].BookingPatterns.Add(pattern);
                for (var day = monday.AddDays(-56); day <= monday.AddDays(7 * 53); day = day.AddDays(1))
                {
                    if (b.Days.Contains(DayOfWeek(day)) && RollSeeds[b.Roll].Days.Contains(DayOfWeek(day)))
                    {
                        Entries.Add(new Entry { ChildId = b.Child, RollId = b.Roll, FeeTypeId = b.Fee, Date = day, Permanent = true });
                    }
                }
            }

            foreach (var b in Seed.Casuals)
            {
                Entries.Add(new Entry { ChildId = b.Child, RollId = b.Roll, FeeTypeId = b.Fee, Date = Monday(b.Roll).AddDays(7 * b.Week + b.Day - 1) });
            }

            foreach (var b in Seed.Absences)
            {
                var day = Monday(b.Roll).AddDays(7 * b.Week + b.Day - 1);
                Entries.Single(e => e.ChildId == b.Child && e.RollId == b.Roll && e.Date == day).Variant = FeeVariant.StdAbs;
            }

            Accounts.AddRange(Seed.Payments.Select(p => new Account
            {
                Id = p.Id, FamilyId = p.Family, ServiceId = p.Service, Method = p.Method, Name = p.Name, Number = p.Number,
            }));
        }

        /// <summary>Ids of the parents API: kind 1 service, 2 family, 3 child, 4 contact, 5 fee type.</summary>
        public static Guid G(int kind, int id) => Guid.Parse($"{kind:D8}-0000-0000-0000-{id:D12}");

        public static int DayOfWeek(DateOnly day) => ((int)day.DayOfWeek + 6) % 7 + 1;

        private DateTimeZone Zone(int serviceId) => DateTimeZoneProviders.Tzdb.GetZoneOrNull(ServiceSeeds[serviceId].Zone ?? string.Empty) ?? DateTimeZone.Utc;

        public DateOnly Today(int serviceId)
        {
            var today = SystemClock.Instance.GetCurrentInstant().InZone(Zone(serviceId)).Date;
            return new DateOnly(today.Year, today.Month, today.Day);
        }

        private DateOnly Monday(int rollId)
        {
            var today = Today(RollSeeds[rollId].Service);
            return today.AddDays(1 - DayOfWeek(today));
        }

        private DateTimeOffset Offset(DateOnly day, int rollId)
        {
            return new LocalDate(day.Year, day.Month, day.Day).AtStartOfDayInZone(Zone(RollSeeds[rollId].Service)).ToDateTimeOffset();
        }

        private DateTimeOffset Ago(SeedJournal item)
        {
            var serviceId = RollSeeds[item.Roll].Service;
            var day = Today(serviceId).AddDays(-item.Ago);
            return new LocalDateTime(day.Year, day.Month, day.Day, 15, item.Id % 60).InZoneLeniently(Zone(serviceId)).ToDateTimeOffset();
        }

        // ---- who may see what ----

        public ParentRecord Parent(string user) => Parents.FirstOrDefault(p => string.Equals(p.Seed.User, user, StringComparison.OrdinalIgnoreCase));

        public IEnumerable<FamilyRecord> FamiliesOf(ParentRecord parent) => Families.Where(f => parent.Seed.Families.Contains(f.Id));

        public IEnumerable<int> ServicesOf(ParentRecord parent) => FamiliesOf(parent).SelectMany(f => f.Services).Distinct();

        public IEnumerable<ApiChild> ChildrenOf(ParentRecord parent) => FamiliesOf(parent).SelectMany(f => f.ChildIds).Select(c => Children[c]);

        public FamilyRecord Family(ParentRecord parent, Guid familyId, Guid? serviceId = null)
        {
            var family = FamiliesOf(parent).FirstOrDefault(f => G(2, f.Id) == familyId) ?? throw new StatusException(404, "No such family.");
            if (serviceId != null && !family.Services.Any(s => G(1, s) == serviceId))
            {
                throw new StatusException(404, "The family is not linked to that service.");
            }

            return family;
        }

        public int ServiceId(Guid serviceId) => Services.Keys.Where(s => G(1, s) == serviceId).Select(s => (int?)s).FirstOrDefault()
                                                ?? throw new StatusException(404, "No such service.");

        // ---- rolls ----

        public decimal Utilisation(int feeTypeId) => FeeTypes.TryGetValue(feeTypeId, out var feeType) ? feeType.Utilisation : 1m;

        public RollAvailability Availability(int rollId, DateOnly day, int childId)
        {
            var roll = RollSeeds[rollId];
            var dow = DayOfWeek(day);
            var open = roll.Days.Contains(dow);
            var entries = Entries.Where(e => e.RollId == rollId && e.Date == day).ToList();
            var present = entries.Where(e => !e.Absent).ToList();
            var others = open && roll.Others != null && dow <= roll.Others.Length ? roll.Others[dow - 1] : 0;
            var utilised = others + present.Sum(e => Utilisation(e.FeeTypeId));
            var entry = entries.FirstOrDefault(e => e.ChildId == childId);
            var status = entry != null
                ? entry.Absent ? DayStatus.Absence : entry.Permanent ? DayStatus.PermanentBooking : DayStatus.CasualBooking
                : !open || day < Today(roll.Service) ? DayStatus.NotAvailable
                : utilised + Utilisation(roll.CasualFee) > roll.Places ? DayStatus.Full : DayStatus.Available;
            return new RollAvailability
            {
                ChildrenPlaced = others + present.Count,
                Note = roll.Notes != null && roll.Notes.TryGetValue(dow, out var note) ? note : null,
                Open = open,
                PlaceLimit = roll.Places,
                UtilisedPlaces = utilised,
                ChildDateValues = new Dictionary<int, ChildDateValue>
                {
                    [childId] = new ChildDateValue
                    {
                        DayStatus = status, PermanentBooking = entry?.Permanent ?? false, FeeTypeId = entry?.FeeTypeId, FeeVariant = entry?.Variant,
                        CasualFeeTypeId = roll.CasualFee, CasualFeeVariant = FeeVariant.Normal,
                    },
                },
            };
        }

        /// <summary>
        /// Books (Normal or another present variant), marks absent (an absence variant) or cancels
        /// (no variant) one day; false when the roll's rules refuse it.
        /// </summary>
        public bool TryChange(int rollId, int childId, DateOnly day, FeeVariant? variant)
        {
            var roll = RollSeeds[rollId];
            var service = ServiceSeeds[roll.Service];
            var today = Today(roll.Service);
            if (day < today || day > today.AddDays(7 * 52) || !roll.Days.Contains(DayOfWeek(day)))
            {
                return false;
            }

            var entry = Entries.FirstOrDefault(e => e.RollId == rollId && e.ChildId == childId && e.Date == day);
            var daysBefore = day.DayNumber - today.DayNumber;
            if (variant == null)
            {
                // Cancelling needs more days' notice than the service asks for.
                if (entry == null || (entry.Permanent ? !service.PermanentCancel || daysBefore <= service.PermanentNotice : daysBefore <= service.CasualNotice))
                {
                    return false;
                }

                Entries.Remove(entry);
                return true;
            }

            if (variant.ToString().Contains("Abs"))
            {
                if (entry == null || entry.Absent)
                {
                    return false;
                }

                entry.Variant = variant.Value;
                return true;
            }

            if (entry != null && !entry.Absent || !ServiceSeeds[roll.Service].Enrol)
            {
                return false;
            }

            var availability = Availability(rollId, day, childId);
            if (availability.UtilisedPlaces + Utilisation(entry?.FeeTypeId ?? roll.CasualFee) > roll.Places)
            {
                return false;
            }

            if (entry == null)
            {
                Entries.Add(entry = new Entry { ChildId = childId, RollId = rollId, FeeTypeId = roll.CasualFee, Date = day });
            }

            entry.Variant = variant.Value;
            return true;
        }

        // ---- centres ----

        public ServiceDto Centre(int serviceId)
        {
            var s = ServiceSeeds[serviceId];
            return new ServiceDto
            {
                ProviderId = Seed.Provider.Id, ServiceId = G(1, s.Id), ServiceQikKidsId = s.Id, Name = s.Name, Phone = s.Phone, Email = s.Email,
                Abn = Seed.Provider.Abn, Address = new AddressDto { Building = s.Building, Address = s.Street, Suburb = s.Suburb, State = s.State, PostCode = s.Postcode },
            };
        }

        /// <summary>
        /// Links the parent's family (a new one, with the parent as its primary contact, when the
        /// parent has none) to the service; true when the parent is that family's primary contact.
        /// </summary>
        public bool Link(ParentRecord parent, int serviceId)
        {
            var family = FamiliesOf(parent).FirstOrDefault(f => f.Services.Contains(serviceId)) ?? FamiliesOf(parent).FirstOrDefault();
            if (family == null)
            {
                family = new FamilyRecord { Id = Families.Max(f => f.Id) + 1, Name = parent.Seed.Surname };
                family.Contacts.Add(new ContactDto
                {
                    ContactId = Guid.NewGuid(), FirstName = parent.Seed.Given, LastName = parent.Seed.Surname, Relationship = "Other",
                    ContactTypeLabel = "Primary Contact", KioskAuthorisation = KioskAuthorisation.ConfirmAndSignInAndOut, Email = parent.Seed.User,
                    HomeAddress = new AddressDto(), ChildAuthorisations = new ChildAuthorisationDto[0],
                });
                Families.Add(family);
                parent.Seed.Families.Add(family.Id);
            }

            if (!family.Services.Contains(serviceId))
            {
                family.Services.Add(serviceId);
                family.ChildIds.ForEach(c => Children[c].Services.Add(Services[serviceId]));
            }

            return family.Contacts.Any(c => string.Equals(c.Email, parent.Seed.User, StringComparison.OrdinalIgnoreCase)
                                            && c.ContactTypeLabel == "Primary Contact");
        }
    }
}
