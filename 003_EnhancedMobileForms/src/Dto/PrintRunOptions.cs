/*
 * Combinable flags with values 1, 2 and 16, where zero means no option is set.
 */
using System;

namespace Enhanced.Mobile.Forms.Dto
{
    [Flags]
    public enum PrintRunOptions
    {
        PrintPaymentReceipts = 1 << 0,
        PrintRegisteredCarerReceipts = 1 << 1,
        PrintAccountSlips = 1 << 4
    }
}
