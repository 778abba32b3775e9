/*
 * Wraps a settable list of PaymentDetailsDto entries; nothing initialises it, so it stays null
 * until assigned.
 */
using System.Collections.Generic;

namespace Enhanced.Mobile.Forms.Dto
{
    /// <summary>
    /// Answer of PaymentDetails/GetPaymentMethodDetails.
    /// </summary>
    public class GetPaymentMethodDetailsResultDto
    {
        public IList<PaymentDetailsDto> PaymentDetails { get; set; }
    }
}
