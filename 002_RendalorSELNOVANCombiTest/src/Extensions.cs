/*
 * Gives the suffix for a plural English count: an empty string for exactly 1, and "s" for any
 * other value, including 0 and negative values.
 */
namespace Rendalor.SELNOVAN.CombiTest
{
    public static class Extensions
    {
        public static string AddPlural(this int value)
        {
            if (value == 1)
            {
                return string.Empty;
            }
            else
            {
                return "s";
            }
        }
    }
}
