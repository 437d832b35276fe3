namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

/// <summary>
/// State of an organization's ManageEngine SDP refresh token: none stored (NonExist), stored and
/// verified (AlreadyExist), or stored but failing verification so it must be authorized again (Authorize).
/// </summary>
public enum ManageEngineSdpRefreshTokenState
{
    NonExist = 0,
    AlreadyExist,
    Authorize
}
