using System;

namespace Welririx.Core
{
    /// <summary>
    /// The levels of severity a result can be reported at, from the least to the most severe.
    /// </summary>
    public enum ResultSeverity
    {
        /// <summary>
        /// The operation succeeded; the result only informs.
        /// </summary>
        Information,
        /// <summary>
        /// The operation succeeded, but something is worth a look.
        /// </summary>
        Warning,
        /// <summary>
        /// The operation failed.
        /// </summary>
        Error
    }

    /// <summary>
    /// The outcome of an operation: a code, a severity and a message, with the exception behind it where there is one.
    /// A result never changes once it is made, so that the shared results can be handed out freely.
    /// </summary>
    public class Result
    {
        /// <summary>
        /// The result of an operation that succeeded.
        /// </summary>
        public static readonly Result Success = new Result(0L, ResultSeverity.Information, String.Empty);

        /// <summary>
        /// The result of an operation that found no data to work on, which is not a failure.
        /// </summary>
        public static readonly Result NoDataFound = new Result(0L, ResultSeverity.Information, "No data found.");

        /// <summary>
        /// Initializes a new instance of the Result class.
        /// </summary>
        /// <param name="code">The code that identifies the outcome.</param>
        /// <param name="severity">The severity of the outcome.</param>
        /// <param name="message">The message that describes the outcome.</param>
        /// <param name="exception">The exception behind the outcome, if any.</param>
        public Result(long code, ResultSeverity severity, String message, Exception exception = null)
        {
            Code = code;
            Severity = severity;
            Message = message;
            Exception = exception;
        }

        /// <summary>
        /// Gets the code that identifies the outcome.
        /// </summary>
        public long Code { get; }

        /// <summary>
        /// Gets the severity of the outcome.
        /// </summary>
        public ResultSeverity Severity { get; }

        /// <summary>
        /// Gets the message that describes the outcome.
        /// </summary>
        public String Message { get; }

        /// <summary>
        /// Gets the exception behind the outcome, if any.
        /// </summary>
        public Exception Exception { get; }

        /// <summary>
        /// Gets whether the operation succeeded: any result short of Error severity is a success.
        /// </summary>
        public bool IsSuccess
        {
            get
            {
                return Severity < ResultSeverity.Error;
            }
        }

        /// <summary>
        /// Combines two results into a new one at the higher severity of the two, which keeps the code, message and exception
        /// of the more severe side (of the first, where both are as severe). Neither side is changed.
        /// </summary>
        /// <param name="first">The result so far.</param>
        /// <param name="second">The result to add to it.</param>
        /// <returns>The combined result.</returns>
        public static Result operator +(Result first, Result second)
        {
            Result kept = second.Severity > first.Severity ? second : first;

            return new Result(kept.Code, kept.Severity, kept.Message, kept.Exception);
        }
    }
}
