using Enhanced.Mobile.Forms.Dto.Centres;

namespace Enhanced.Mobile.Forms.Dto
{
    /// <summary>
    /// A centre as the centre cards show it, keyed by Id, whose type is whatever pair of ids the
    /// next call needs.
    /// </summary>
    public class CentreDetail<T>
    {
        public CentreDetail(T id, ServiceDto service)
        {
            Id = id;
            Name = service.Name;
            // The building is optional; Trim drops the space left when it is missing.
            AddressLine1 = $"{service.Address?.Building} {service.Address?.Address}".Trim();
            AddressLine2 = $"{service.Address?.Suburb} {service.Address?.State} {service.Address?.PostCode}".Trim();
            Phone = service.Phone;
            Email = service.Email;
            ABN = service.Abn;
        }

        public T Id { get; }

        public string Name { get; }

        public string AddressLine1 { get; }

        public string AddressLine2 { get; }

        public string Phone { get; }

        public string Email { get; }

        public string ABN { get; }
    }
}
