using System.Text;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;

namespace TalleRex.Core.WebDavPortal.Server.Security;

/// <summary>
/// The keys that Bearer tokens are validated with: the API's AuthenticationController signs its tokens with
/// a SymmetricSecurityKey of the UTF-8 bytes of JWT:Secret, so that is the key they are checked against.
/// </summary>
public static class JwtSecretGuard
{
    public static IEnumerable<SecurityKey> ValidationKeys(IConfiguration configuration)
    {
        // AuthConfigurations adds the Bearer scheme only when JWT:Secret is set.
        return [new SymmetricSecurityKey(Encoding.UTF8.GetBytes(configuration["JWT:Secret"]))];
    }
}
