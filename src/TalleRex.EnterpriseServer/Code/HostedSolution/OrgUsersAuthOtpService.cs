using System;
using System.Linq;
using System.Security.Cryptography;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Auth;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// The authenticator (TOTP) of an organization user, kept on its ExchangeAccounts row; codes are made and checked as
/// the panel users' own authenticator does (<see cref="AuthOtpService"/>).
/// </summary>
public class OrgUsersAuthOtpService : IOrgUsersAuthOtpService
{
    private const string Issuer = "TalleRex";

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public OrgUsersAuthOtpService(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    /// <summary>The account, when the caller reaches the space of its organization.</summary>
    private ExchangeAccountsEntity DemandAccount(int orgItemId, int accountId)
    {
        var account = _db.ExchangeAccounts.FirstOrDefault(a => a.AccountID == accountId && a.ItemID == orgItemId)
            ?? throw new InvalidOperationException($"Account {accountId} is not in organization {orgItemId}.");
        var owner = (from i in _db.ServiceItems
                     join p in _db.Packages on i.PackageID equals p.PackageID
                     where i.ItemID == orgItemId
                     select (int?)p.UserID).FirstOrDefault();
        if (owner == null ? !_security.IsAdministrator : !_security.CanAccessUser(_db, owner.Value))
            throw new UnauthorizedAccessException($"The signed-in user may not access organization {orgItemId}.");
        return account;
    }

    /// <summary>A new secret to pair; nothing is stored until a code made from it comes back.</summary>
    public AuthOtpSetup GetAuthOtpSetup(int orgItemId, int accountId)
    {
        var account = DemandAccount(orgItemId, accountId);
        var secret = AuthOtpService.Base32Encode(RandomNumberGenerator.GetBytes(20));
        var label = Uri.EscapeDataString($"{Issuer}:{account.UserPrincipalName ?? account.PrimaryEmailAddress ?? account.AccountName}");
        return new AuthOtpSetup
        {
            Secret = secret,
            Url = $"otpauth://totp/{label}?secret={secret}&issuer={Uri.EscapeDataString(Issuer)}&digits=6&period=30",
        };
    }

    public bool SetAuthOtpSetup(int orgItemId, int accountId, string secret, string code)
    {
        var account = DemandAccount(orgItemId, accountId);
        if (!AuthOtpService.VerifyCode(secret, code))
            return false;
        account.AuthenticatorOtpSecret = secret;
        account.TwoFactorProvider = TwoFactorProvider.OTP.ToString();
        _db.SaveChanges();
        return true;
    }

    public void ResetAuthOtpSetup(int orgItemId, int accountId)
    {
        var account = DemandAccount(orgItemId, accountId);
        account.AuthenticatorOtpSecret = null;
        if (Enum.TryParse(account.TwoFactorProvider, true, out TwoFactorProvider provider) && provider == TwoFactorProvider.OTP)
            account.TwoFactorProvider = null;
        _db.SaveChanges();
    }

    public bool HasAuthOtp(int orgItemId, int accountId) =>
        !string.IsNullOrEmpty(DemandAccount(orgItemId, accountId).AuthenticatorOtpSecret);
}
