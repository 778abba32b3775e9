/*
 * Mutable record of a roll entry change: roll, child, date with offset, and an optional fee
 * variant.
 */
using System;
using Enhanced.Mobile.Forms.Dto;
using Newtonsoft.Json;

namespace Enhanced.Mobile.Models
{
    public class RollEntryChange
    {
        public int RollId { get; set; }

        public int ChildId { get; set; }

        public DateTimeOffset Date { get; set; }

        public FeeVariant? FeeVariant { get; set; }
    }
}
