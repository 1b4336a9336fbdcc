/*
 * Holds an account's balance, unrealized profit or loss, and equity as doubles.
 */
namespace TelriDex.Api.Models.Trading {
    public class AccountState {
        public double Balance { get; set; }
        public double UnrealizedPl { get; set; }
        public double Equity { get; set; }
    }
}
