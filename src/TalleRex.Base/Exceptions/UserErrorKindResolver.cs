using System;

namespace TalleRex.Base.Exceptions
{
    /// <summary>
    /// Reads the user-facing error kind that a layer stamped on a failure as
    /// <c>Exception.Data["UserErrorKind"]</c>.
    /// </summary>
    public static class UserErrorKindResolver
    {
        public const string DataKey = "UserErrorKind";

        /// <summary>
        /// The first non-empty kind found walking from the outer exception inwards, or null when the
        /// failure carries none.
        /// </summary>
        public static string Resolve(Exception exception)
        {
            for (Exception candidate = exception; candidate != null; candidate = candidate.InnerException)
            {
                if (candidate.Data[DataKey] is string kind && !string.IsNullOrEmpty(kind))
                {
                    return kind;
                }
            }

            return null;
        }
    }
}
