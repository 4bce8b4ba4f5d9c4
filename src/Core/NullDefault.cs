using System;

namespace Welririx.Core
{
    /// <summary>
    /// The values that stand for "no value" in fields that cannot be null.
    /// </summary>
    public static class NullDefault
    {
        /// <summary>
        /// The empty text.
        /// </summary>
        public static readonly String StringDefault = String.Empty;

        /// <summary>
        /// The number zero.
        /// </summary>
        public const int IntDefault = 0;
    }

    /// <summary>
    /// Converts field values between types.
    /// </summary>
    public static class Converter
    {
        /// <summary>
        /// Converts the text of a field to a whole number.
        /// </summary>
        /// <param name="value">The text to convert.</param>
        /// <returns>The number, or IntDefault for an empty field.</returns>
        public static int CastToInt(String value)
        {
            return String.IsNullOrWhiteSpace(value) ? NullDefault.IntDefault : Convert.ToInt32(value.Trim());
        }
    }
}
