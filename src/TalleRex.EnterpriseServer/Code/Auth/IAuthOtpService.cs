using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.ExternalLogin;
using TalleRex.EnterpriseServer.Base.MailTemplate;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Users;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.Code.Auth;

/// <summary>
/// One-time-password (authenticator app) set-up and confirmation of a user's sign-in.
/// </summary>
public interface IAuthOtpService
{
    bool ConfirmAuthOtp(string code, string ipAddress);
    AuthOtpSetup GetAuthOtpSetup(int userId);
    bool SetAuthOtpSetup(int userId, string secret, string code);
    void ResetAuthOtpSetup(int userId);
}
