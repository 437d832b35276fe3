/*
 * Google API refresh token state, with NotSet as the default 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings;

public enum GoogleApiRefreshTokenState
{
    NotSet = 0,
    Ok,
    Failed,
    NoRefreshTokenExists
}
