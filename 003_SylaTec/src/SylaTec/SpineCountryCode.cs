/*
 * Holds three country-named string constants; being const, their values are compiled into callers.
 */
namespace SylaTec
{
    public class SpineCountryCode
    {
        public const string Philippines = "63";
        public const string UAE = "971";
        public const string Qatar = "974";
    }
}
