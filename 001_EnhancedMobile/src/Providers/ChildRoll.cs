/*
 * Pairs an ApiChild with an ApiRoll and compares pairs by ChildId and RollId alone, so they can
 * serve as set or dictionary keys.
 */
using Enhanced.Mobile.Forms.Dto;
using System;

namespace Enhanced.Mobile.Providers
{
    internal class ChildRoll : IEquatable<ChildRoll>
    {
        public ApiChild Child { get; }
        public ApiRoll Roll { get; }

        public ChildRoll(ApiChild child, ApiRoll roll)
        {
            Child = child;
            Roll = roll;
        }

        public bool Equals(ChildRoll other)
        {
            if (other == null)
            {
                return false;
            }

            return Child.ChildId == other.Child.ChildId && Roll.RollId == other.Roll.RollId;
        }

        /// <summary>
        /// Any object that is not a ChildRoll casts to null and compares unequal.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as ChildRoll);

        /// <summary>
        /// Hashes the same two ids Equals compares, so equal pairs hash alike.
        /// </summary>
        public override int GetHashCode() => (Child.ChildId, Roll.RollId).GetHashCode();
    }
}
