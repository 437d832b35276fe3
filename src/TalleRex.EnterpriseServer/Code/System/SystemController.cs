using System.Globalization;
using System.Security.Cryptography;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.Common;

namespace TalleRex.EnterpriseServer.Code.System;

/// <summary>
/// The system settings, kept as one SystemSettings row per group and key. Secrets are stored encrypted and never
/// leave through <see cref="GetSystemSettings"/>: they come back empty and listed in UseExistingKeys, and a save that
/// lists a key there keeps what is stored. The licence, upgrade and master-key members are in the other parts.
/// </summary>
public partial class SystemController : ISystemController
{
    /// <summary>Returned where a caller that is not an administrator writes (the access layer's "scope too low").</summary>
    public const int ErrorNotAdministrator = -53;

    private const string ProxySettingsName = "ProxySettings";
    private const string ClientIpFilterSettingsName = "ClientIPFilterSetting";
    private const string ServerCheckSettingsName = "ServerCheckSettings";
    private const string MaintenanceSettingsName = "MaintenanceSettings";

    /// <summary>
    /// The keys whose values are secrets, in whichever group they stand (the SMTP password and keys, the captcha's
    /// private key, the Twilio and Teams secrets, the proxy password, the SMTP OAuth refresh token).
    /// </summary>
    internal static readonly HashSet<string> SecretKeys = new(StringComparer.OrdinalIgnoreCase)
    {
        "SmtpPassword", SystemSettings.SmtpSendGridApiKey, SystemSettings.SmtpAppClientSecret,
        SystemSettings.RechaptchaPrivateKey, SystemSettings.TwilioAuthToken, SystemSettings.TeamsMeetingsClientSecret,
        "Password", SmtpSettingsController.RefreshTokenKey,
    };

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IServiceProvider _services;

    public SystemController(EnterpriseServerContext db, SecurityContext security, IServiceProvider services)
    {
        _db = db;
        _security = security;
        _services = services;
    }

    public SystemSettings GetSystemSettings(string settingsName)
    {
        var settings = new SystemSettings { SettingsArray = [] };
        var masked = new List<string>();
        foreach (var row in Rows(settingsName))
        {
            if (SecretKeys.Contains(row.PropertyName))
            {
                settings[row.PropertyName] = string.Empty;
                if (!string.IsNullOrEmpty(row.PropertyValue))
                    masked.Add(row.PropertyName);
            }
            else
            {
                // The column holds no null here (SQLite's schema makes it required): an empty value is an unset one, and
                // the pages tell unset (null) from a value given (the SMTP server's check passes null, not empty).
                settings[row.PropertyName] = row.PropertyValue.Length == 0 ? null : row.PropertyValue;
            }
        }
        settings.UseExistingKeys = masked.ToArray();
        return settings;
    }

    /// <summary>
    /// The group as the Enterprise Server itself uses it (mail, captcha, proxy): secrets included, in clear text when
    /// asked to decrypt, else as stored.
    /// </summary>
    public SystemSettings GetSystemSettingsActive(string settingsName, bool decrypt)
    {
        var settings = new SystemSettings { SettingsArray = [], UseExistingKeys = [] };
        foreach (var row in Rows(settingsName))
            settings[row.PropertyName] = decrypt && SecretKeys.Contains(row.PropertyName) ? Decrypt(row.PropertyValue) : row.PropertyValue;
        return settings;
    }

    public int SetSystemSettings(string settingsName, SystemSettings settings)
    {
        if (!_security.IsAdministrator)
            return ErrorNotAdministrator;
        if (string.IsNullOrWhiteSpace(settingsName) || settings == null)
            return -1;

        WriteGroup(settingsName, settings);
        _services.GetRequiredService<Tasks.ITaskManager>().WriteInfo(nameof(AuditLogSource.System), "SET_SETTINGS", settingsName,
            "Keys: " + string.Join(" ", (settings.SettingsArray ?? []).Where(p => p?.Length > 0).Select(p => p[0])));
        return 0;
    }

    public bool CheckClientIpFilterSettings() =>
        bool.TryParse(Value(ClientIpFilterSettingsName, "ClientIPFilter"), out var enabled) && enabled;

    /// <summary>Twilio sends only with its account, its token and a number to send from.</summary>
    public bool CheckIsTwilioEnabled()
    {
        var twilio = GetSystemSettingsActive(SystemSettings.TwilioSettings, false);
        return !string.IsNullOrEmpty(twilio[SystemSettings.TwilioAccountSid])
            && !string.IsNullOrEmpty(twilio[SystemSettings.TwilioAuthToken])
            && !string.IsNullOrEmpty(twilio[SystemSettings.TwilioPhoneFrom]);
    }

    public string GetDefaultCountry() => Value(SystemSettings.RegionalSettings, SystemSettings.Country) ?? string.Empty;

    /// <summary>The culture the regional settings name; en-US until one is saved.</summary>
    public string GetDefaultCulture() => NonEmpty(Value(SystemSettings.RegionalSettings, SystemSettings.Culture)) ?? "en-US";

    public string GetDefaultLanguage() => NonEmpty(Value(SystemSettings.RegionalSettings, SystemSettings.Language)) ?? "en";

    /// <summary>
    /// The partner organization that the settings select, by its organization id (the service item that would carry
    /// its display name has no name column); empty when none is selected or it no longer exists.
    /// </summary>
    public string GetPartnerOrganization()
    {
        var orgId = NonEmpty(Value(SystemSettings.PartnerOrgSettings, SystemSettings.PartnerOrgId));
        if (orgId == null)
            return string.Empty;
        return _db.ExchangeOrganizations.Where(o => o.OrganizationID == orgId).Select(o => o.OrganizationID).FirstOrDefault() ?? string.Empty;
    }

    /// <summary>
    /// A reseller's right from its reseller policy (granted unless the policy says false); null for a caller that
    /// is no reseller, for whom the question does not arise.
    /// </summary>
    public bool? GetIsAllowResellerToCreateCustomPlans() =>
        _security.IsAuthenticated && _security.Role == Base.Users.UserRole.Reseller
            ? ResellerPolicy(Base.Users.UserSettings.TALLEREX_RESELLER_POLICY_ALLOW_RESELLER_TO_CREATE_CUSTOM_PLANS)
            : null;

    /// <summary>Administrators edit templates; a reseller as its policy says; others not.</summary>
    public bool GetIsAllowResellerToEditTemplates() =>
        _security.IsAdministrator
        || _security.IsAuthenticated && _security.Role == Base.Users.UserRole.Reseller
            && ResellerPolicy(Base.Users.UserSettings.TALLEREX_RESELLER_POLICY_ALLOW_RESELLER_TO_EDIT_TEMPLATE);

    public ProxySettings GetProxySettings()
    {
        var stored = GetSystemSettingsActive(ProxySettingsName, false);
        return new ProxySettings
        {
            Enabled = bool.TryParse(stored["Enabled"], out var enabled) && enabled,
            Address = stored["Address"],
            UseCredentials = bool.TryParse(stored["UseCredentials"], out var useCredentials) && useCredentials,
            UserName = stored["UserName"],
            Password = null,
            UseExistingPassword = !string.IsNullOrEmpty(stored["Password"]),
        };
    }

    public int SetProxySettings(ProxySettings proxySettings)
    {
        if (proxySettings == null)
            return -1;
        var settings = new SystemSettings
        {
            ["Enabled"] = proxySettings.Enabled.ToString(CultureInfo.InvariantCulture),
            ["Address"] = proxySettings.Address ?? string.Empty,
            ["UseCredentials"] = proxySettings.UseCredentials.ToString(CultureInfo.InvariantCulture),
            ["UserName"] = proxySettings.UserName ?? string.Empty,
            ["Password"] = proxySettings.UseExistingPassword ? string.Empty : proxySettings.Password ?? string.Empty,
        };
        if (proxySettings.UseExistingPassword)
            settings.UseExistingKeys = ["Password"];
        return SetSystemSettings(ProxySettingsName, settings);
    }

    public MaintenanceMode GetMaintenanceMode() =>
        Enum.TryParse<MaintenanceMode>(Value(MaintenanceSettingsName, "MaintenanceMode"), out var mode) ? mode : MaintenanceMode.Disabled;

    /// <summary>
    /// A change of the mode is mailed to the update dashboard's notification addresses (SettingsSystemGoesIntoMaintenanceModeLetter,
    /// SettingsSystemGoesOutMaintenanceModeLetter).
    /// </summary>
    public int SetMaintenanceMode(MaintenanceMode mode)
    {
        if (!_security.IsAdministrator)
            return ErrorNotAdministrator;
        var changed = GetMaintenanceMode() != mode;
        WriteValue(MaintenanceSettingsName, "MaintenanceMode", ((int)mode).ToString(CultureInfo.InvariantCulture));
        var to = Users.UserSettingsStore.Load(_db, DataBase.MigrationManager.AdministratorUserId, Base.Users.UserSettings.UPDATE_DASHBOARD)["EmailsNotification"];
        if (changed && !string.IsNullOrWhiteSpace(to))
        {
            var on = mode == MaintenanceMode.Enabled;
            var subject = on ? "The panel goes into maintenance mode" : "The panel leaves maintenance mode";
            Users.MailTemplateLetters.Send(_db, this, DataBase.MigrationManager.AdministratorUserId,
                on ? "SettingsSystemGoesIntoMaintenanceModeLetter" : "SettingsSystemGoesOutMaintenanceModeLetter", to,
                new Dictionary<string, string?> { ["Date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) },
                subject, $"{subject} at {DateTime.Now:yyyy-MM-dd HH:mm}.", false);
        }
        return 0;
    }

    public bool GetVerboseServerCheck() =>
        bool.TryParse(Value(ServerCheckSettingsName, "VerboseServerCheck"), out var verbose) && verbose;

    public void SetVerboseServerCheck(bool verbose)
    {
        RequireAdministrator();
        WriteValue(ServerCheckSettingsName, "VerboseServerCheck", verbose.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>The update dashboard's "needs a refresh" flag, as the page stores it ("1" or "0").</summary>
    public string GetNeedUpdateDashboard() => Value(SystemSettings.UpdateDashboardSettings, "NeedUpdateDashboard") ?? "0";

    public int SetNeedUpdateDashboard(string needUpdate)
    {
        if (!_security.IsAdministrator)
            return ErrorNotAdministrator;
        WriteValue(SystemSettings.UpdateDashboardSettings, "NeedUpdateDashboard", needUpdate ?? "0");
        return 0;
    }

    private List<SystemSettingsEntity> Rows(string settingsName) =>
        _db.SystemSettings.Where(s => s.SettingsName == settingsName).OrderBy(s => s.PropertyName).ToList();

    /// <summary>The stored value (secrets decrypted) of one key, or null.</summary>
    internal string Value(string settingsName, string propertyName)
    {
        var value = _db.SystemSettings.Where(s => s.SettingsName == settingsName && s.PropertyName == propertyName)
            .Select(s => s.PropertyValue).FirstOrDefault();
        return SecretKeys.Contains(propertyName) ? Decrypt(value) : value;
    }

    /// <summary>
    /// Replaces the group with the pairs given; a secret named in UseExistingKeys keeps its stored value, any other
    /// secret is encrypted, and an empty secret is no secret (its row goes).
    /// </summary>
    internal void WriteGroup(string settingsName, SystemSettings settings)
    {
        var keep = new HashSet<string>(settings.UseExistingKeys ?? [], StringComparer.OrdinalIgnoreCase);
        var stored = Rows(settingsName);
        var written = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        foreach (var pair in settings.SettingsArray ?? [])
        {
            if (pair == null || pair.Length == 0 || string.IsNullOrWhiteSpace(pair[0]) || !written.Add(pair[0]))
                continue;
            var name = pair[0];
            var row = stored.FirstOrDefault(r => string.Equals(r.PropertyName, name, StringComparison.OrdinalIgnoreCase));
            if (SecretKeys.Contains(name) && keep.Contains(name))
                continue;

            var value = pair.Length > 1 ? pair[1] : null;
            if (SecretKeys.Contains(name))
                value = string.IsNullOrEmpty(value) ? null : CryptoUtils.EncryptForAgent(value);
            if (value == null && SecretKeys.Contains(name))
            {
                if (row != null)
                    _db.SystemSettings.Remove(row);
                continue;
            }

            if (row == null)
                _db.SystemSettings.Add(new SystemSettingsEntity { SettingsName = settingsName, PropertyName = name, PropertyValue = value ?? string.Empty });
            else
                row.PropertyValue = value ?? string.Empty;
        }

        foreach (var row in stored.Where(r => !written.Contains(r.PropertyName)))
            _db.SystemSettings.Remove(row);
        _db.SaveChanges();
    }

    /// <summary>Writes one key of a group, leaving the others as they are.</summary>
    internal void WriteValue(string settingsName, string propertyName, string value)
    {
        if (SecretKeys.Contains(propertyName) && !string.IsNullOrEmpty(value))
            value = CryptoUtils.EncryptForAgent(value);
        var row = _db.SystemSettings.FirstOrDefault(s => s.SettingsName == settingsName && s.PropertyName == propertyName);
        if (value == null)
        {
            if (row != null)
                _db.SystemSettings.Remove(row);
        }
        else if (row == null)
        {
            _db.SystemSettings.Add(new SystemSettingsEntity { SettingsName = settingsName, PropertyName = propertyName, PropertyValue = value });
        }
        else
        {
            row.PropertyValue = value;
        }
        _db.SaveChanges();
    }

    /// <summary>A secret made under another CryptoKey reads as not stored rather than failing every read.</summary>
    private static string Decrypt(string value)
    {
        if (string.IsNullOrEmpty(value))
            return value;
        try
        {
            return CryptoUtils.DecryptForAgent(value);
        }
        catch (Exception e) when (e is CryptographicException or FormatException)
        {
            return null;
        }
    }

    private bool ResellerPolicy(string key)
    {
        var users = _services.GetRequiredService<Users.IUserController>();
        var policy = users.GetUserSettings(_security.EffectiveUserId, Base.Users.UserSettings.TALLEREX_RESELLER_ACCOUNT_PROFILE_POLICY);
        var value = policy?[key];
        return string.IsNullOrWhiteSpace(value) || !bool.TryParse(value, out var allowed) || allowed;
    }

    private void RequireAdministrator()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator may change the system settings.");
    }

    private static string NonEmpty(string value) => string.IsNullOrWhiteSpace(value) ? null : value;
}
