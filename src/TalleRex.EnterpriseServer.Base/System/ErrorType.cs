namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// Why a public passwords list could not be shown; None (zero) means no error.
/// </summary>
public enum ErrorType
{
    None = 0,
    AccessTokenExpired = 1,
    AccessDenied = 2
}
