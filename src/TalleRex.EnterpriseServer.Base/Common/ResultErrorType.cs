namespace TalleRex.EnterpriseServer.Base.Common;

/// <summary>
/// Kind of a failure carried in a <see cref="Result{T}"/>; callers turn it into an HTTP status.
/// </summary>
public enum ResultErrorType
{
    Validation,
    BusinessRule,
    NotFound,
    Conflict,
    NotAuthorized,
    Forbidden
}
