/*
 * Severity levels an API error can carry: error or warning.
 */
namespace TalleRex.Core.WebPortal.Shared.Exceptions;

public enum ApiErrorSeverity
{
    Error,
    Warning
}
