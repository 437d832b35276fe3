using System.Xml;
using TalleRex.EnterpriseServer.Base.Licensing;

namespace TalleRex.EnterpriseServer.Code.System;

/// <summary>
/// The licence: kept as its XML in the LicenseSettings group, installed only once verified. A licence is verified
/// against its issuer's signing key, which this installation doesn't hold, so none verifies here and every check that
/// rests on a licence stays closed.
/// </summary>
public partial class SystemController
{
    public const int ErrorLicenseMalformed = -1701;
    public const int ErrorLicenseExpired = -1702;
    public const int ErrorLicenseNotVerifiable = -1703;

    private const string LicenseSettingsName = "LicenseSettings";

    public string GetCurrentLicense() => Value(LicenseSettingsName, "License");

    /// <summary>The installed licence, only while it verifies.</summary>
    public LicenseFile GetCurrentSystemLicense()
    {
        var xml = GetCurrentLicense();
        return !string.IsNullOrEmpty(xml) && VerifyLicense(xml) >= 0 ? LicenseManager.GetLicenseFromString(xml) : null;
    }

    /// <summary>
    /// This installation's id, sent with licence requests: made once, at the first call, and kept.
    /// </summary>
    public string GetMachineSID()
    {
        var sid = Value(LicenseSettingsName, "MachineSID");
        if (string.IsNullOrEmpty(sid))
        {
            sid = Guid.NewGuid().ToString("D");
            WriteValue(LicenseSettingsName, "MachineSID", sid);
        }
        return sid;
    }

    public int SetLicense(string licenseXml)
    {
        if (!_security.IsAdministrator)
            return ErrorNotAdministrator;
        var result = VerifyLicense(licenseXml);
        if (result < 0)
            return result;
        WriteValue(LicenseSettingsName, "License", licenseXml);
        return 0;
    }

    public int DeleteLicense()
    {
        if (!_security.IsAdministrator)
            return ErrorNotAdministrator;
        WriteValue(LicenseSettingsName, "License", null);
        return 0;
    }

    public LicenseCommonSettings GetLicenseCommonSettings() =>
        new() { AutoRenew = bool.TryParse(Value(LicenseSettingsName, "AutoRenew"), out var autoRenew) && autoRenew };

    public int SetLicenseCommonSettings(LicenseCommonSettings commonSettings)
    {
        if (!_security.IsAdministrator)
            return ErrorNotAdministrator;
        WriteValue(LicenseSettingsName, "AutoRenew", (commonSettings?.AutoRenew ?? false).ToString());
        return 0;
    }

    /// <summary>
    /// Refuses a licence that doesn't read or has expired, and every other one as not verifiable: its signature can
    /// only be checked with the issuer's key, which is not here.
    /// </summary>
    public int VerifyLicense(string licenseXml)
    {
        if (string.IsNullOrWhiteSpace(licenseXml))
            return ErrorLicenseMalformed;
        LicenseFile license;
        try
        {
            license = LicenseManager.GetLicenseFromString(licenseXml);
        }
        catch (Exception e) when (e is InvalidOperationException or XmlException)
        {
            return ErrorLicenseMalformed;
        }
        if (license == null)
            return ErrorLicenseMalformed;
        if (license.ExpirationDate is { } expires && expires < DateTime.UtcNow)
            return ErrorLicenseExpired;
        return ErrorLicenseNotVerifiable;
    }

    public Task<string> RequestFreeLicense(LicenseFile licenseFile) => throw LicensingServerMissing();

    public Task<string> RequestPremiumLicense(LicenseFile licenseFile) => throw LicensingServerMissing();

    public Task<string> UpdateLicense() => throw LicensingServerMissing();

    public Task<string> GetExisted() => throw LicensingServerMissing();

    public Task<string> GetBillingUrl(string sid) => throw LicensingServerMissing();

    public Task<string> GetDefaultFreeTemplate() => throw LicensingServerMissing();

    public Task<bool> IsTrialLicenseUsed(string sid) => throw LicensingServerMissing();

    /// <summary>The licences and trials are the licensing server's to give and to count; no setting names one.</summary>
    private static InvalidOperationException LicensingServerMissing() =>
        new("The licensing server that issues and counts licences and trials is not configured for this installation.");
}
