using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The partner side: the Microsoft Online services themselves (their check, the Partner Center sign-in that gives them
/// their refresh token), the customers' tenants the partner creates and their profiles, and the letters that invite a
/// customer to the partner.
/// </summary>
public partial class MicrosoftOnlineServicesController
{
    private const string PartnerIdSetting = "CSPartnerId";
    private const string IndirectPartnerSetting = "MsolIsIndirectPartner";
    private const string RefreshTokenSetting = "ApiAuthRefreshToken";
    private const string AppClientIdSetting = "TalleRexApplicationClientId";
    private const string AppClientSecretSetting = "TalleRexApplicationClientSecret";
    private const string PartnerCenterResource = "https://api.partnercenter.microsoft.com";
    /// <summary>Microsoft's sign-in address; the portal server sets it from its configuration's MicrosoftCloud:Login.</summary>
    public static string LoginAddress { get; set; } = "https://login.microsoftonline.com";
    private static string MicrosoftTokenEndpoint => LoginAddress + "/common/oauth2/token";
    private const string ResellerInvitationFormat =
        "https://admin.microsoft.com/Adminportal/Home?invType=ResellerRelationship&partnerId={0}#/BillingAccounts/partner-invitation";

    /// <summary>Checks the service's credentials on its provider; administrators only.</summary>
    public IntResult VerifyServiceSettings(int serviceId)
    {
        if (!_security.IsAdministrator)
            return new IntResult { IsSuccess = false, Value = MsoErrorAccessDenied, ErrorCodes = { "ACCESS_DENIED" } };
        if (!MsoAllServiceIds().Contains(serviceId))
            return new IntResult { IsSuccess = false, Value = -1, ErrorCodes = { "SERVICE_NOT_FOUND" } };
        try
        {
            return ServiceProxyFactory.GetServiceProxy<MicrosoftOnlineServicesProxy>(_db, serviceId).VerifyServiceSettings();
        }
        catch (Exception ex)
        {
            return new IntResult { IsSuccess = false, Value = MsoErrorProvider, ErrorCodes = { ex.Message } };
        }
    }

    public bool IsMsolServiceConfigured() => MsoAllServiceIds().Length > 0;

    public bool VerifyRefreshToken() => MsoPartnerProxy().VerifyRefreshToken();

    /// <summary>
    /// Redeems the Partner Center sign-in code at Microsoft's token endpoint with the panel's application and keeps the
    /// refresh token on the user's Microsoft Online services; false when Microsoft gave none.
    /// </summary>
    public async Task<bool> CompletePartnerCenterAuthorization(int userId, string authorizationCode, string redirectUri)
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator signs the panel in to Partner Center.");
        if (string.IsNullOrWhiteSpace(authorizationCode))
            return false;
        var serviceIds = GetAllMsolServices(userId).Select(s => s.ServiceId).ToArray();
        if (serviceIds.Length == 0)
            return false;
        var settings = MsoServiceSettings(serviceIds[0]);
        var form = new Dictionary<string, string>
        {
            ["grant_type"] = "authorization_code",
            ["client_id"] = settings.GetValueOrDefault(AppClientIdSetting, ""),
            ["client_secret"] = settings.GetValueOrDefault(AppClientSecretSetting, ""),
            ["code"] = authorizationCode,
            ["redirect_uri"] = redirectUri ?? "",
            ["resource"] = PartnerCenterResource,
        };
        string? refreshToken;
        try
        {
            using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
            using var response = await http.PostAsync(MicrosoftTokenEndpoint, new FormUrlEncodedContent(form));
            if (!response.IsSuccessStatusCode)
                return false;
            using var json = global::System.Text.Json.JsonDocument.Parse(await response.Content.ReadAsStringAsync());
            refreshToken = json.RootElement.TryGetProperty("refresh_token", out var token) ? token.GetString() : null;
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or global::System.Text.Json.JsonException)
        {
            _taskManager.WriteWarning(MsoTaskSource, "PARTNER_CENTER_AUTHORIZATION", "Partner Center", ex.Message, $"UserID={userId}");
            return false;
        }
        if (string.IsNullOrEmpty(refreshToken))
            return false;
        foreach (var serviceId in serviceIds)
        {
            _db.ServiceProperties.RemoveRange(_db.ServiceProperties.Where(p => p.ServiceID == serviceId && p.PropertyName == RefreshTokenSetting));
            _db.ServiceProperties.Add(new ServicePropertiesEntity { ServiceID = serviceId, PropertyName = RefreshTokenSetting, PropertyValue = refreshToken });
        }
        // The user's Azure policy keeps it too: its page reads the token's state there (AzurePolicy.ApiAuthRefreshToken).
        const string policy = Base.Users.UserSettings.AZURE_POLICY, tokenName = Base.Users.UserSettings.AZURE_AUTHORIZE_POLICY_PARTNER_CENTER_REFRESH_TOKEN;
        _db.UserSettings.RemoveRange(_db.UserSettings.Where(s => s.UserID == userId && s.SettingsName == policy && s.PropertyName == tokenName));
        _db.UserSettings.Add(new UserSettingsEntity { UserID = userId, SettingsName = policy, PropertyName = tokenName, PropertyValue = refreshToken });
        _db.SaveChanges();
        _taskManager.WriteInfo(MsoTaskSource, "PARTNER_CENTER_AUTHORIZATION", "Partner Center", $"Services={string.Join(",", serviceIds)}");
        return true;
    }

    /// <summary>The partner's billing profile, through the space's service (the one that bills the space).</summary>
    public PartnerBillingProfile GetPartnerBillingProfile(int packageId)
    {
        var owner = _db.Packages.Where(p => p.PackageID == packageId).Select(p => (int?)p.UserID).FirstOrDefault()
            ?? throw new InvalidOperationException($"Space {packageId} is not found.");
        _security.CheckUserAccess(_db, owner);
        return MsoProxyForPackage(packageId).GetPartnerBillingProfile();
    }

    /// <summary>
    /// A one-page PDF that the document viewers' demo opens: written here, so the demo needs no file on disk.
    /// </summary>
    public byte[] GetDemoPdfDocument()
    {
        var text = "TalleRex document preview - " + DateTime.UtcNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        var content = $"BT /F1 18 Tf 72 720 Td ({text.Replace("(", "\\(").Replace(")", "\\)")}) Tj ET";
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
            $"<< /Length {Encoding.ASCII.GetByteCount(content)} >>\nstream\n{content}\nendstream",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(Encoding.ASCII.GetByteCount(pdf.ToString()));
            pdf.Append(CultureInfo.InvariantCulture, $"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = Encoding.ASCII.GetByteCount(pdf.ToString());
        pdf.Append(CultureInfo.InvariantCulture, $"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var offset in offsets)
            pdf.Append(CultureInfo.InvariantCulture, $"{offset:D10} 00000 n \n");
        pdf.Append(CultureInfo.InvariantCulture, $"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }

    /// <summary>The Microsoft Online services in the user's reach: all for an administrator, else those of its spaces.</summary>
    public ServiceInfo[] GetAllMsolServices(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var all = MsoAllServiceIds();
        IEnumerable<int> ids = all;
        var isAdmin = _db.Users.Any(u => u.UserID == userId && u.RoleID == (int)Base.Users.UserRole.Administrator);
        if (!isAdmin)
        {
            var users = Log.AuditLogController.UserTree(_db, userId).ToList();
            ids = (from ps in _db.PackageServices
                   join p in _db.Packages on ps.PackageID equals p.PackageID
                   where users.Contains(p.UserID) && all.Contains(ps.ServiceID)
                   select ps.ServiceID).Distinct().ToList();
        }
        var list = ids.ToList();
        return (from s in _db.Services
                join sv in _db.Servers on s.ServerID equals sv.ServerID
                join p in _db.Providers on s.ProviderID equals p.ProviderID
                where list.Contains(s.ServiceID)
                orderby s.ServiceName
                select new ServiceInfo
                {
                    ServiceId = s.ServiceID,
                    ServerId = s.ServerID,
                    ProviderId = s.ProviderID ?? 0,
                    ServiceName = s.ServiceName,
                    Comments = s.Comments,
                    ServiceQuotaValue = s.ServiceQuotaValue ?? 0,
                    ClusterId = s.ClusterID ?? 0,
                    ServerName = sv.ServerName,
                    GroupName = ResourceGroups.MicrosoftOnlineServices,
                    ProviderName = p.DisplayName,
                    FullServiceName = sv.ServerName + " - " + s.ServiceName,
                }).ToArray();
    }

    /// <summary>The account's general settings as the organization keeps them (the data table demo reads one).</summary>
    public OrganizationUser GetInfoForTestPurpose(int itemId, int accountId) => _orgs.GetUserGeneralSettings(itemId, accountId);

    #region Customers' tenants

    public BoolResult O365CustomerExist(int itemId, Guid tenantId)
    {
        var org = MsoOrganization(itemId);
        try
        {
            return MsoProxyForPackage(org.PackageId).CustomerExist(tenantId);
        }
        catch (Exception ex) when (ex is not UnauthorizedAccessException)
        {
            var result = new BoolResult { IsSuccess = false };
            result.ErrorCodes.Add(ex.Message);
            return result;
        }
    }

    /// <summary>Creates the customer's tenant in Partner Center for the organization (a task of the audit log).</summary>
    public O365CustomerCreateResult O365CreateCustomer(int itemId, O365CreateCustomer customerProfile)
    {
        ArgumentNullException.ThrowIfNull(customerProfile);
        var org = MsoOrganization(itemId);
        if (string.IsNullOrWhiteSpace(customerProfile.Domain) || string.IsNullOrWhiteSpace(customerProfile.UserName))
        {
            var invalid = new O365CustomerCreateResult { IsSuccess = false };
            invalid.ErrorCodes.Add("The tenant's domain and administrator name are required.");
            return invalid;
        }
        try
        {
            return MsoInTask("CREATE_O365_CUSTOMER", org.Name,
                () => MsoProxyForPackage(org.PackageId).CreateCustomer(customerProfile));
        }
        catch (Exception ex) when (ex is not UnauthorizedAccessException)
        {
            var failed = new O365CustomerCreateResult { IsSuccess = false };
            failed.ErrorCodes.Add(ex.Message);
            return failed;
        }
    }

    /// <summary>
    /// After a tenant is created: mails the customer the page where it accepts the Microsoft Customer Agreement, and
    /// records the creation for the user who ran it.
    /// </summary>
    public void CreateCustomerPostProcessing(string emailForSendCustomerAgreement, int orgItemId, string portalAddress, int userId)
    {
        var org = MsoOrganization(orgItemId);
        _security.CheckUserAccess(_db, userId);
        var tenantId = MsoSettingsForOrg(org).TenantId;
        if (!string.IsNullOrWhiteSpace(emailForSendCustomerAgreement))
        {
            var link = (portalAddress ?? "").TrimEnd('/') + "/organizations/" + orgItemId + "/azure/settings";
            var body = $"<p>The Microsoft 365 tenant of {(global::System.Net.WebUtility.HtmlEncode(org.Name))} is ready.</p>"
                + $"<p>Accept the Microsoft Customer Agreement here: <a href=\"{link}\">{link}</a></p>";
            var sent = Users.MailTemplateLetters.Send(_db, _system, Users.MailTemplateLetters.ItemOwner(_db, orgItemId), "MSCloudAgreementLetter", emailForSendCustomerAgreement,
                new Dictionary<string, string?> { ["OrganizationName"] = org.Name, ["Link"] = link, ["Email"] = emailForSendCustomerAgreement },
                "Accept the Microsoft Customer Agreement", body, true);
            if (sent < 0)
                _taskManager.WriteWarning(MsoTaskSource, "SEND_CUSTOMER_AGREEMENT", org.Name, $"The mail was not sent (error {sent}).",
                    $"Email={emailForSendCustomerAgreement}");
        }
        _taskManager.WriteInfo(MsoTaskSource, "CREATE_O365_CUSTOMER_COMPLETED", org.Name,
            $"ItemID={orgItemId};TenantID={tenantId};UserID={userId}");
    }

    /// <summary>Mails the space owner the link where the tenant accepts the partner as its reseller.</summary>
    public void SendPartnerInvitationLetter(int itemId)
    {
        var org = MsoOrganization(itemId);
        var serviceId = MsoServiceIdOfPackage(org.PackageId);
        var partnerId = serviceId == 0 ? null : MsoServiceSettings(serviceId).GetValueOrDefault(PartnerIdSetting);
        if (string.IsNullOrWhiteSpace(partnerId))
            throw new InvalidOperationException("The space's Microsoft Online service has no partner ID.");
        var ownerId = GdapOwnerOf(org);
        var to = _db.Users.Where(u => u.UserID == ownerId).Select(u => u.Email).FirstOrDefault();
        if (string.IsNullOrWhiteSpace(to))
            throw new InvalidOperationException($"The owner of organization {org.Name} has no e-mail address.");
        var link = string.Format(CultureInfo.InvariantCulture, ResellerInvitationFormat, Uri.EscapeDataString(partnerId));
        var body = $"<p>Your partner invites the Microsoft 365 tenant of {(global::System.Net.WebUtility.HtmlEncode(org.Name))} to a reseller relationship.</p>"
            + $"<p>A global administrator of the tenant accepts it here: <a href=\"{link}\">{link}</a></p>";
        var result = Users.MailTemplateLetters.Send(_db, _system, ownerId, "PartnerInvitationLetter", to,
            new Dictionary<string, string?> { ["OrganizationName"] = org.Name, ["Link"] = link, ["PartnerId"] = partnerId },
            "Microsoft partner invitation", body, true);
        if (result < 0)
            throw new InvalidOperationException($"The invitation was not sent (error {result}).");
        _taskManager.WriteInfo(MsoTaskSource, "SEND_PARTNER_INVITATION", org.Name, $"ItemID={itemId};Email={to}");
    }

    public ResultObject O365UpdateProfile(int itemId, Guid tenantId, O365Profile profile)
    {
        var org = MsoOrganization(itemId);
        var serviceId = MsoServiceIdOfPackage(org.PackageId);
        var proxy = MsoProxyForPackage(org.PackageId);
        return MsoInTask("UPDATE_O365_PROFILE", org.Name, () => MsoIsIndirectPartner(serviceId)
            ? proxy.UpdateProfileForIndirectPartner(tenantId, profile)
            : proxy.UpdateProfile(tenantId, profile));
    }

    public ProfileResult O365GetProfileByTenantId(int itemId, Guid tenantId)
    {
        var org = MsoOrganization(itemId);
        var serviceId = MsoServiceIdOfPackage(org.PackageId);
        var result = new ProfileResult { IsSuccess = true };
        try
        {
            var proxy = MsoProxyForPackage(org.PackageId);
            result.Value = MsoIsIndirectPartner(serviceId)
                ? proxy.GetProfileByTenantIdForInDirectPartner(tenantId)
                : proxy.GetProfileByTenantId(tenantId);
        }
        catch (Exception ex) when (ex is not UnauthorizedAccessException)
        {
            result.IsSuccess = false;
            result.ErrorCodes.Add(ex.Message);
        }
        return result;
    }

    #endregion

    private Dictionary<string, string> MsoServiceSettings(int serviceId) =>
        ServiceProxyFactory.GetProviderSettings(_db, serviceId)
            .Select(s => s.Split('=', 2))
            .GroupBy(p => p[0], StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key, g => g.Last().Length > 1 ? g.Last()[1] : "", StringComparer.OrdinalIgnoreCase);

    private bool MsoIsIndirectPartner(int serviceId) =>
        serviceId != 0 && bool.TryParse(MsoServiceSettings(serviceId).GetValueOrDefault(IndirectPartnerSetting), out var indirect) && indirect;
}
