// The publisher SDK stand-in's own settings, read from the environment (the real SDK has no such file).
using System;

namespace Dalmevan.Sauce.Internal
{
    /// <summary>
    /// The stand-in's settings, read from the environment on every use.
    /// </summary>
    internal static class DalmevanSettings
    {
        /// <summary>DALMEVAN_COHORT; null (control) when unset or empty.</summary>
        public static string Cohort
        {
            get { return NullIfEmpty(Environment.GetEnvironmentVariable("DALMEVAN_COHORT")); }
        }

        /// <summary>DALMEVAN_GDPR_APPLICABLE: "1" or "true" means applicable.</summary>
        public static bool GdprApplicable
        {
            get
            {
                string value = Environment.GetEnvironmentVariable("DALMEVAN_GDPR_APPLICABLE");
                return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>DALMEVAN_CROSSPROMO_GAME: the promoted game; null means no campaign.</summary>
        public static string CrossPromoGame
        {
            get { return NullIfEmpty(Environment.GetEnvironmentVariable("DALMEVAN_CROSSPROMO_GAME")); }
        }

        /// <summary>DALMEVAN_NO_FILL: ad unit ids, separated by spaces or commas, whose loads fail.</summary>
        public static bool IsNoFill(string adUnit)
        {
            string value = Environment.GetEnvironmentVariable("DALMEVAN_NO_FILL") ?? string.Empty;
            string[] units = value.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            return Array.IndexOf(units, adUnit) >= 0;
        }

        private static string NullIfEmpty(string value)
        {
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }
}
