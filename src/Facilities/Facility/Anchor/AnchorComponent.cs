using Welririx.Core;
using System;

namespace Welririx.Resources
{
    /// <summary>
    /// The base of the components that validate mailing addresses through the Anchor Software addressing server.
    /// </summary>
    internal abstract class AnchorComponent
    {
        /// <summary>
        /// The code of a result for an address that could not be validated.
        /// </summary>
        public const long AddressExceptionCode = 100L;

        /// <summary>
        /// The code of a result for an unexpected error.
        /// </summary>
        public const long GeneralExceptionCode = 101L;

        /// <summary>
        /// Initializes a new instance of the AnchorComponent class.
        /// </summary>
        protected AnchorComponent()
        {
            Error = String.Empty;
        }

        /// <summary>
        /// Gets or sets why the last address could not be validated; empty when it was.
        /// </summary>
        public String Error { get; set; }

        /// <summary>
        /// Gets or sets whether the addressing server supports move updates.
        /// </summary>
        public bool SupportsMoveUpdates { get; set; }

        /// <summary>
        /// Gets or sets the number of service addresses validated by the last batch.
        /// </summary>
        public int AddressesValidated { get; set; }

        /// <summary>
        /// Gets or sets the number of contact addresses validated by the last batch.
        /// </summary>
        public int ContactsValidated { get; set; }

        /// <summary>
        /// Gets or sets the number of seasonal addresses validated by the last batch.
        /// </summary>
        public int SeasonalsValidated { get; set; }

        /// <summary>
        /// Gets the result for an address that could not be validated, with Error as its message.
        /// </summary>
        /// <returns>An Error result.</returns>
        protected Result GetAddressException()
        {
            return new Result(AddressExceptionCode, ResultSeverity.Error, Error);
        }

        /// <summary>
        /// Gets the result for an unexpected error.
        /// </summary>
        /// <param name="error">The exception that was thrown.</param>
        /// <returns>An Error result carrying the exception.</returns>
        protected Result GetGeneralException(Exception error)
        {
            return new Result(GeneralExceptionCode, ResultSeverity.Error, "UNHANDLED exception occurred. " + error.Message, error);
        }
    }

    /// <summary>
    /// The kinds of CASS request sent to the addressing server.
    /// </summary>
    internal enum CassRunType
    {
        /// <summary>
        /// A plain CASS validation.
        /// </summary>
        CassRequest,
        /// <summary>
        /// A CASS validation with the server's status codes and descriptions.
        /// </summary>
        CassRequestSsa
    }

    /// <summary>
    /// Reads the cells of the data sent to the addressing server.
    /// </summary>
    internal static class CASSHelper
    {
        /// <summary>
        /// Gets the text of a cell.
        /// </summary>
        /// <param name="value">The cell's value.</param>
        /// <returns>The text, or StringDefault for an empty cell.</returns>
        public static String GetStringValue(object value)
        {
            return value == null || value == DBNull.Value ? NullDefault.StringDefault : value.ToString();
        }

        /// <summary>
        /// Gets the whole number in a cell.
        /// </summary>
        /// <param name="value">The cell's value.</param>
        /// <returns>The number, or IntDefault for an empty cell.</returns>
        public static int GetIntValue(object value)
        {
            return Converter.CastToInt(GetStringValue(value));
        }
    }
}
