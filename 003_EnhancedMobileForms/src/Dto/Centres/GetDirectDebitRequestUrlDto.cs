/*
 * Transfer object with one settable Uri property, DirectDebitRequestUrl.
 */
using System;

namespace Enhanced.Mobile.Forms.Dto.Centres
{
    public class GetDirectDebitRequestUrlDto
    {
        public Uri DirectDebitRequestUrl { get; set; }
    }
}
