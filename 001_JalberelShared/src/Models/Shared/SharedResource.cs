/*
 * Pairs a currency with a float amount and offers helpers to scale, merge, cap and clear sets of
 * resources, plus value equality and ordering. MultiplyResources and MergeResources build new
 * collections. CapResources and Clear change the given array in place and return that same array,
 * writing through the index so the stored struct is changed and not a copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalberel.Shared.Enums;

namespace Jalberel.Shared.Models.Shared {
    public struct SharedResource {
        public Currency Currency;
        public float Amount;


        /// <summary>
        /// Returns a new array and leaves the input untouched. Example: amounts 10 and 4 with
        /// multiplier 0.5 give 5 and 2.
        /// </summary>
        public static SharedResource[] MultiplyResources(SharedResource[] resources, float multiplier) {
            var newResources = new SharedResource[resources.Length];
            for(var i = 0; i < resources.Length; i++) {
                newResources[i] = new SharedResource() {
                    Currency = resources[i].Currency,
                    Amount = resources[i].Amount * multiplier
                };
            }
            return newResources;
        }

        /// <summary>
        /// Sums the amounts for each currency, including duplicates within one list, so the result
        /// has one entry per currency. Example: [A 3, B 1] and [A 2] give A 5 and B 1.
        /// </summary>
        public static List<SharedResource> MergeResources(List<SharedResource> resources, List<SharedResource> resourcesToAdd) {
            var dictionary = new Dictionary<Currency, float>();
            // Both lists are read as they are; neither is changed.
            foreach(var resource in resources.Concat(resourcesToAdd)) {
                if (!dictionary.ContainsKey(resource.Currency)) {
                    dictionary.Add(resource.Currency, resource.Amount);
                } else {
                    dictionary[resource.Currency] += resource.Amount;
                }
            }
            var list = dictionary.Select(p => new SharedResource() {Currency = p.Key, Amount = p.Value}).ToList();
            return list;
        } 

        /// <summary>
        /// Takes from each amount its share of the excess, so the total drops to cap while the
        /// proportions stay. Example: 60 and 40 with cap 50 give toRemove 50, so 60 loses 30 and 40
        /// loses 20, leaving 30 and 20. A total at or under the cap gives toRemove 0, and a zero
        /// sum skips the division.
        /// </summary>
        public static SharedResource[] CapResources(SharedResource[] resources, float cap) {
            var sum = resources.Sum(p => p.Amount);
            var toRemove = sum - Math.Min(sum, cap);
            for(var i = 0; i < resources.Length; i++) {
                var resource = resources[i];
                var percentage = sum > 0 ? (resource.Amount / sum) : 0;
                // Writes through resources[i] because the local variable above holds a separate
                // copy of the struct.
                resources[i].Amount -= percentage * toRemove;
            }
            return resources;
        }


        public static SharedResource[] Clear(SharedResource[] resources) {
            for(var i = 0; i < resources.Length; i++) {
                resources[i].Amount = 0;
            }
            return resources;
        }

        public override string ToString() {
            return $"Currency: {Currency}, Amount: {Amount}";
        }

        /// <summary>
        /// Amounts are compared exactly as floats, so values reached by different arithmetic can
        /// differ slightly and count as unequal.
        /// </summary>
        public override bool Equals(object other) {
            if (!(other is SharedResource)) return false;
            var b = (SharedResource) other;
            return this.Currency == b.Currency && this.Amount == b.Amount;
        }

        public static bool operator ==(SharedResource a, SharedResource b) {
            if (object.ReferenceEquals(a, b)) {
                return true;
            }
            if (((object) a == null)) {
                return false;
            }
            return a.Equals(b);
        }

        /// <summary>
        /// Orders by currency first, then by amount, and throws ArgumentException for anything that
        /// is not a SharedResource.
        /// </summary>
        public int CompareTo(object other) {
            if (!(other is SharedResource)) {
                throw new ArgumentException("other");
            }
            var b = (SharedResource) other;
            if (this.Currency != b.Currency) {
                return this.Currency.CompareTo(b.Currency);
            }
            if (this.Amount != b.Amount) {
                return this.Amount.CompareTo(b.Amount);
            }
            return 0;
        }

        public static bool operator !=(SharedResource a, SharedResource b) {
            return !(a == b);
        }

        public static bool operator <(SharedResource a, SharedResource b) {
            return a.CompareTo(b) < 0;
        }

        public static bool operator >(SharedResource a, SharedResource b) {
            return a.CompareTo(b) > 0;
        }

        /// <summary>
        /// Both operands must share a currency or an ArgumentException is thrown. The result is a
        /// new value and can be negative.
        /// </summary>
        public static SharedResource operator -(SharedResource a, SharedResource b) {
            if (a.Currency != b.Currency) {
                throw new ArgumentException("Cannot subtract different currencies");
            }
            return new SharedResource() {
                Currency = a.Currency,
                Amount = a.Amount - b.Amount
            };
        }

        public static SharedResource operator +(SharedResource a, SharedResource b) {
            if (a.Currency != b.Currency) {
                throw new ArgumentException("Cannot add different currencies");
            }

            return new SharedResource() {
                Currency = a.Currency,
                Amount = a.Amount + b.Amount
            };
        }
    }
}
