/*
 * Describes a game world and compares two worlds field by field, including the values of their
 * current rounds.
 */
namespace Jalberel.Shared.Models.Shared {
    public class SharedGameWorld {
        /// <summary>
        /// Name is left out of the comparison, so worlds that differ only in name are equal. A null
        /// argument or another type gives false, and the same reference gives true at once.
        /// </summary>
        public override bool Equals(object other) {
            var a = other as SharedGameWorld;
            if (a == null) {
                return false;
            }
            if (this == other) {
                return true;
            }
            // A world with no round equals only another world with no round.
            return this.Id == a.Id && this.DefaultLanguage == a.DefaultLanguage
                                   && this.Currency == a.Currency && this.Country == a.Country
                                   && this.IsDev == a.IsDev && this.GameRound?.Id == a.GameRound?.Id
                                   && this.GameRound?.Num == a.GameRound?.Num
                                   && this.GameRound?.GameWorldId == a.GameRound?.GameWorldId
                                   && this.GameRound?.WorldRadius == a.GameRound?.WorldRadius
                                   && this.GameRound?.StartDate == a.GameRound?.StartDate
                                   && this.GameRound?.EndDate == a.GameRound?.EndDate;
        }

        public string Id;
        public string Name;
        public string DefaultLanguage;
        public string Currency;
        public string Country;
        public bool IsDev;
        public SharedGameRound GameRound;
    }
}
