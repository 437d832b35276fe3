/*
 * Two severity levels, where Error, as the first member, is the default value zero.
 */
namespace TalleRex.Core.WebDavPortal.Shared.Exceptions;

public enum ApiErrorSeverity
{
    Error,
    Warning
}
