using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Protocols;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Microsoft.IdentityModel.Tokens;

namespace TalleRex.Core.WebDavPortal.Server.Security;

/// <summary>
/// Checks the Microsoft identity platform access token that the Outlook signature add-in sends (Office SSO): signed by
/// Microsoft's published keys (OpenID metadata of SignatureAddin:Authority, by default the multi-tenant "common"
/// v2.0 endpoint), issued for the add-in's app (audience SignatureAddin:ClientId or api://.../ClientId), by a
/// login.microsoftonline.com issuer of the tenant named in its tid claim, and not expired. A token that fails any of
/// these throws a SecurityTokenException; an empty token throws an ArgumentException. With no ClientId configured
/// every token is refused.
/// </summary>
public class SignatureAddinTokenValidator
{
    public const string DefaultAuthority = "https://login.microsoftonline.com/common/v2.0";

    private readonly string? _clientId;
    private readonly IConfigurationManager<OpenIdConnectConfiguration> _metadata;

    public SignatureAddinTokenValidator(string? clientId, IConfigurationManager<OpenIdConnectConfiguration> metadata)
    {
        _clientId = clientId;
        _metadata = metadata;
    }

    public static SignatureAddinTokenValidator FromConfiguration(IConfiguration configuration)
    {
        string authority = configuration["SignatureAddin:Authority"] ?? DefaultAuthority;
        var metadata = new ConfigurationManager<OpenIdConnectConfiguration>(
            authority.TrimEnd('/') + "/.well-known/openid-configuration",
            new OpenIdConnectConfigurationRetriever(),
            new HttpDocumentRetriever { RequireHttps = true });
        return new SignatureAddinTokenValidator(configuration["SignatureAddin:ClientId"], metadata);
    }

    public async Task<SignatureAddinUser> ValidateAsync(string? token, CancellationToken cancellationToken)
    {
        if (string.IsNullOrEmpty(token))
        {
            throw new ArgumentException("No token was given.", nameof(token));
        }

        if (string.IsNullOrEmpty(_clientId))
        {
            throw new SecurityTokenException("The signature add-in is not configured (SignatureAddin:ClientId).");
        }

        OpenIdConnectConfiguration config = await _metadata.GetConfigurationAsync(cancellationToken);
        var parameters = new TokenValidationParameters
        {
            IssuerSigningKeys = config.SigningKeys,
            ValidAudiences = [_clientId, $"api://{_clientId}"],
            // The common endpoint's issuer holds a {tenantid} placeholder: the issuer must be that of the token's tenant.
            IssuerValidator = (issuer, securityToken, _) =>
            {
                string? tenantId = (securityToken as JwtSecurityToken)?.Claims.FirstOrDefault(c => c.Type == "tid")?.Value;
                if (!string.IsNullOrEmpty(tenantId)
                    && (issuer == $"https://login.microsoftonline.com/{tenantId}/v2.0" || issuer == $"https://sts.windows.net/{tenantId}/"))
                {
                    return issuer;
                }
                throw new SecurityTokenInvalidIssuerException($"Issuer {issuer} is not a Microsoft issuer of the token's tenant.");
            },
            ValidateLifetime = true,
            RequireSignedTokens = true,
        };

        ClaimsPrincipal principal = new JwtSecurityTokenHandler { MapInboundClaims = false }
            .ValidateToken(token, parameters, out _);
        string? upn = principal.FindFirst("upn")?.Value ?? principal.FindFirst("preferred_username")?.Value;
        if (string.IsNullOrEmpty(upn))
        {
            throw new SecurityTokenException("The token names no user.");
        }

        return new SignatureAddinUser { UserPrincipalName = upn, TenantId = principal.FindFirst("tid")?.Value };
    }
}
