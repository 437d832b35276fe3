/*
 * JWT settings with a secret key, default issuer and audience strings, and token lifetimes bounded
 * by inclusive DataAnnotations Range attributes.
 */
using System.ComponentModel.DataAnnotations;
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class JwtAuthPolicyUi : PolicyUiBase
{
    public bool PolicyEnabled { get; set; }

    [WriteOnlySecret]
    public string SecretKey { get; set; } = string.Empty;
    public bool UseExistingSecretKey { get; set; } = true;
    public string Issuer { get; set; } = "TalleRex.EnterpriseServer";
    public string Audience { get; set; } = "TalleRex.Clients";

    /// <summary>
    /// Inclusive range of 1 to 1440 minutes, that is at most 24 hours; the default 60 lies inside,
    /// while 0 or 1441 fails validation.
    /// </summary>
    [Range(1, 1440, ErrorMessage = "Access token expiration must be between 1 and 1440 minutes")]
    public int AccessTokenExpirationMinutes { get; set; } = 60;

    [Range(1, 365, ErrorMessage = "Refresh token expiration must be between 1 and 365 days")]
    public int RefreshTokenExpirationDays { get; set; } = 7;
}
