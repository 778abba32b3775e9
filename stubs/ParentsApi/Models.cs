// Stand-in for the provider's servers: the shapes of seed.json, and the few app models (from the
// app's core part, which this program does not reference) that the web UI API and the
// notification hub send and read.
using System;
using System.Collections.Generic;
using Enhanced.Mobile.Forms.Dto;
using NodaTime;

namespace ParentsApi
{
    public sealed class Seed
    {
        public SeedClient Client;
        public Dictionary<string, bool> Features;
        public SeedProvider Provider;
        public List<SeedService> Services;
        public List<SeedFeeType> FeeTypes;
        public List<SeedRoll> Rolls;
        public List<SeedFamily> Families;
        public List<SeedParent> Parents;
        public List<SeedBooking> Bookings, Casuals, Absences;
        public Dictionary<int, string> FrameworkItems;
        public List<SeedJournal> Journals, Observations;
        public List<SeedPayment> Payments;
        public SeedNotifications Notifications;
    }

    public sealed class SeedClient { public string Id, Secret; }

    public sealed class SeedProvider { public int Id; public string Name, Abn; }

    public sealed class SeedService
    {
        public int Id, CasualNotice, PermanentNotice;
        public bool Enrol, Enterprise, PermanentCancel, DirectDebit;
        public string Name, Building, Street, Suburb, State, Postcode, Phone, Email, Zone;
        public string CasualTerms, PermanentTerms, BillingTerms, BillingFrequency, Terms;
        public Dictionary<string, string> Fees;
    }

    public sealed class SeedFeeType { public int Id, Service; public string Name; public decimal Utilisation; }

    public sealed class SeedRoll
    {
        public int Id, Service, Places, CasualFee;
        public string Name, OpenFrom;
        public int[] Days, Others;
        public Dictionary<int, string> Notes;
    }

    public sealed class SeedFamily
    {
        public int Id;
        public string Name;
        public List<int> Services;
        public List<SeedChild> Children;
        public List<SeedContact> Contacts;
    }

    public sealed class SeedChild { public int Id; public string Given, Surname; public Gender Gender; }

    public sealed class SeedContact
    {
        public int Id;
        public string First, Last, Rel, Type, Email, Mobile, Home, Work;
        public KioskAuthorisation Kiosk;
        public AddressDto Address;
        /// <summary>Child id to the letters of its authorisations: E(mergency), C(ollection), M(edical), (e)X(cursion).</summary>
        public Dictionary<int, string> Auth;
    }

    public sealed class SeedParent { public string User, Password, Given, Surname; public List<int> Families; }

    public sealed class SeedBooking { public int Child, Roll, Fee, Week, Day; public int[] Days; }

    public sealed class SeedJournal
    {
        public int Id, Roll, Ago;
        public string Title, Text, Reflection, Teaching;
        public int[] Children, Images;
        public List<SeedLink> Links;
    }

    public sealed class SeedLink { public int Child, Item; public string Comment; }

    public sealed class SeedPayment { public int Id, Family, Service; public string Method, Name, Number; }

    public sealed class SeedNotifications { public bool Daily, Observations, Casual; public NotificationFrequency Frequency; }

    // The app's models, by the names and values it reads and sends.
    public enum DayStatus { NotAvailable = 0, Available = 1, Full = 2, CasualBooking = 3, PermanentBooking = 4, Absence = 5 }

    public enum NotificationFrequency { Immediately = 0, Hourly = 1, Daily = 2 }

    public enum NotificationVendor { Apns = 0, Fcm = 1 }

    public sealed class ChildDateValue
    {
        public DayStatus DayStatus { get; set; }
        public bool PermanentBooking { get; set; }
        public int? FeeTypeId { get; set; }
        public FeeVariant? FeeVariant { get; set; }
        public int? CasualFeeTypeId { get; set; }
        public FeeVariant CasualFeeVariant { get; set; }
    }

    public sealed class RollAvailability
    {
        public int ChildrenPlaced { get; set; }
        public string Note { get; set; }
        public bool Open { get; set; }
        public int PlaceLimit { get; set; }
        public decimal UtilisedPlaces { get; set; }
        public IDictionary<int, ChildDateValue> ChildDateValues { get; set; }
    }

    public sealed class RollEntryChange
    {
        public int RollId { get; set; }
        public int ChildId { get; set; }
        public DateTimeOffset Date { get; set; }
        public FeeVariant? FeeVariant { get; set; }
    }

    public sealed class RollEntryChangeResult
    {
        public int RollId { get; set; }
        public int ChildId { get; set; }
        public OffsetDateTime Date { get; set; }
        public bool Result { get; set; }
        public RollAvailability RollAvailability { get; set; }
    }

    public sealed class Notifications
    {
        public bool? DailyJournalNotifications { get; set; }
        public bool? ObservationNotifications { get; set; }
        public bool? CasualBookingAvailabilityNotifications { get; set; }
    }

    public sealed class Registration
    {
        public string RegistrationId { get; set; }
        public string User { get; set; }
        public string DeviceToken { get; set; }
        public NotificationVendor? NotificationVendor { get; set; }
    }

    public sealed class MarkAbsentRequest
    {
        public Guid RollBookingId { get; set; }
        public Guid FamilyId { get; set; }
    }
}
