using Enhanced.Mobile.Forms.Dto;

namespace Enhanced.Mobile.Forms.Resources.Extensions
{
    /// <summary>
    /// One saved payment method as the payment details list shows it; GatewayAccountId opens it
    /// for editing.
    /// </summary>
    public class PaymentDetailModel
    {
        public int GatewayAccountId { get; set; }

        public string ServiceName { get; set; }

        public string PaymentMethod { get; set; }

        public string AccountName { get; set; }

        public string AccountNumber { get; set; }

        public static PaymentDetailModel FromDto(PaymentDetailsDto dto)
        {
            return new PaymentDetailModel
            {
                GatewayAccountId = dto.GatewayAccountId,
                ServiceName = dto.ServiceName,
                PaymentMethod = dto.PaymentMethod,
                AccountName = dto.AccountName,
                AccountNumber = dto.AccountNumber
            };
        }
    }
}
