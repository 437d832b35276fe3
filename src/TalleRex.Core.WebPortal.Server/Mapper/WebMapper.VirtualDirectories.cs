/*
 * Converts web-hosting data between the provider types and the portal's UI types, in both
 * directions for most pairs, through partial method declarations whose bodies the Mapperly source
 * generator writes from their attributes. Most declarations are plain one-to-one mappings.
 * MapEnumValue and MapProperty attributes pair members whose names differ, and Use sends a member
 * through a named converter. The virtual directory has the one hand-written path: a private
 * generated mapping copies the properties, then a public wrapper handles null input and fills
 * values the generated step does not carry.
 */
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.Web;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
  /// <summary>
  /// Converts a portal rewrite rule into the provider's rule. Its condition, server-variable and
  /// enum members can go through the converters declared below.
  /// </summary>
  public static partial UrlRewriteRule ToUrlRewriteRule(UrlRewriteRuleUi source);

  /// <summary>
  /// Conditions and server variables are declared in both directions, so edits made in the portal
  /// can be written back to the provider.
  /// </summary>
  public static partial UrlRewriteConditionUi ToUrlRewriteConditionUi(UrlRewriteCondition source);

  public static partial UrlRewriteCondition ToUrlRewriteCondition(UrlRewriteConditionUi source);

  public static partial UrlRewriteServerVariableUi ToUrlRewriteServerVariableUi(UrlRewriteServerVariable source);

  public static partial UrlRewriteServerVariable ToUrlRewriteServerVariable(UrlRewriteServerVariableUi source);

  /// <summary>
  /// The mapper converts enums by name. Where the provider's name differs from the portal's (the
  /// IIS provider's Pattern, And, Custom, Matches and DoesNotMatch), the pair is given below.
  /// </summary>
  [MapEnumValue(UrlRewritePatternTypes.Pattern, UrlRewritePatternTypesUi.ECMAScript)]
  public static partial UrlRewritePatternTypesUi ToUrlRewritePatternTypesUi(UrlRewritePatternTypes source);

  /// <summary>
  /// Reverses the pair above, so a pattern type that travels to the portal and back keeps its
  /// value.
  /// </summary>
  [MapEnumValue(UrlRewritePatternTypesUi.ECMAScript, UrlRewritePatternTypes.Pattern)]
  public static partial UrlRewritePatternTypes ToUrlRewritePatternTypes(UrlRewritePatternTypesUi source);

  /// <summary>
  /// The provider's And grouping is shown in the portal as MatchAll.
  /// </summary>
  [MapEnumValue(UrlRewriteConditionGroupingTypes.And, UrlRewriteConditionGroupingTypesUi.MatchAll)]
  public static partial UrlRewriteConditionGroupingTypesUi ToUrlRewriteConditionGroupingTypesUi(
      UrlRewriteConditionGroupingTypes source);

  /// <summary>
  /// Inverse of the grouping pair above. Keep the two in step when either enum gains a member.
  /// </summary>
  [MapEnumValue(UrlRewriteConditionGroupingTypesUi.MatchAll, UrlRewriteConditionGroupingTypes.And)]
  public static partial UrlRewriteConditionGroupingTypes ToUrlRewriteConditionGroupingTypes(
      UrlRewriteConditionGroupingTypesUi source);

  /// <summary>
  /// The provider's Custom action appears in the portal as CustomResponse.
  /// </summary>
  [MapEnumValue(UrlRewriteActionTypes.Custom, UrlRewriteActionTypesUi.CustomResponse)]
  public static partial UrlRewriteActionTypesUi ToUrlRewriteActionTypesUi(UrlRewriteActionTypes source);

  [MapEnumValue(UrlRewriteActionTypesUi.CustomResponse, UrlRewriteActionTypes.Custom)]
  public static partial UrlRewriteActionTypes ToUrlRewriteActionTypes(UrlRewriteActionTypesUi source);

  /// <summary>
  /// Redirect types carry no MapEnumValue pairs, so their members must line up on both sides
  /// without help.
  /// </summary>
  public static partial UrlRewriteRedirectTypesUi ToUrlRewriteRedirectTypesUi(UrlRewriteRedirectTypes source);

  public static partial UrlRewriteRedirectTypes ToUrlRewriteRedirectTypes(UrlRewriteRedirectTypesUi source);

  /// <summary>
  /// Two pairs are needed here because both match directions are renamed. Matches becomes IsPattern
  /// and DoesNotMatch becomes IsNotPattern.
  /// </summary>
  [MapEnumValue(UrlRewriteConditionMatchTypes.Matches, UrlRewriteConditionMatchTypesUi.IsPattern)]
  [MapEnumValue(UrlRewriteConditionMatchTypes.DoesNotMatch, UrlRewriteConditionMatchTypesUi.IsNotPattern)]
  public static partial UrlRewriteConditionMatchTypesUi ToUrlRewriteConditionMatchTypesUi(
      UrlRewriteConditionMatchTypes source);

  /// <summary>
  /// Mirrors the two pairs above, so a condition's match type survives a round trip.
  /// </summary>
  [MapEnumValue(UrlRewriteConditionMatchTypesUi.IsPattern, UrlRewriteConditionMatchTypes.Matches)]
  [MapEnumValue(UrlRewriteConditionMatchTypesUi.IsNotPattern, UrlRewriteConditionMatchTypes.DoesNotMatch)]
  public static partial UrlRewriteConditionMatchTypes ToUrlRewriteConditionMatchTypes(
      UrlRewriteConditionMatchTypesUi source);

  /// <summary>
  /// Converts a server state into the portal's website status, with no explicit pairs, in one
  /// direction only.
  /// </summary>
  public static partial WebsiteStatus ToWebsiteStatus(ServerState source);

  /// <summary>
  /// The flag's names differ only in the casing of DNS. The pair is stated so the flag is carried
  /// across.
  /// </summary>
  [MapProperty(
    nameof(WebSiteAddSettings.IgnoreGlobalDNSZone),
    nameof(WebsiteAddSettingsUi.IgnoreGlobalDnsZone))]
  public static partial WebsiteAddSettingsUi ToWebsiteAddSettingsUi(WebSiteAddSettings source);

  /// <summary>
  /// Same casing pair as above, in the direction that builds the provider's add settings from the
  /// portal form.
  /// </summary>
  [MapProperty(
    nameof(WebsiteAddSettingsUi.IgnoreGlobalDnsZone),
    nameof(WebSiteAddSettings.IgnoreGlobalDNSZone))]
  public static partial WebSiteAddSettings ToWebSiteAddSettings(WebsiteAddSettingsUi source);

  public static partial DnsRecordUi ToDnsRecordUi(DnsRecord source);

  public static partial DnsRecord ToDnsRecord(DnsRecordUi source);

  public static partial WordpressInstallSettingsUi ToWordpressInstallSettingsUi(WordpressInstallSettings source);

  public static partial WordpressInstallSettings ToWordpressInstallSettings(WordpressInstallSettingsUi source);

  /// <summary>
  /// Only the provider-to-portal direction is declared for PHP versions.
  /// </summary>
  public static partial PhpVersionUi ToPhpVersionUi(PhpVersion source);

  /// <summary>
  /// Private so callers go through ToWebVirtualDirectoryUi, which adds the values this mapping does
  /// not carry. Collections map through their element mappings, and the enum-like members use the
  /// named converters. ScriptErrorSentToBrowser lands in SendErrorsToBrowser.
  /// </summary>
  [MapProperty(
    nameof(WebVirtualDirectory.EnableWritePermissions),
    nameof(WebVirtualDirectoryUi.EnableWritePermissions))]
  [MapProperty(
    nameof(WebVirtualDirectory.SharePointInstalled),
    nameof(WebVirtualDirectoryUi.SharePointInstalled))]
  [MapProperty(
    nameof(WebVirtualDirectory.HttpErrors),
    nameof(WebVirtualDirectoryUi.HttpErrors))]
  [MapProperty(
    nameof(WebVirtualDirectory.HttpHeaders),
    nameof(WebVirtualDirectoryUi.HttpHeaders))]
  [MapProperty(
    nameof(WebVirtualDirectory.UrlRewriteRules),
    nameof(WebVirtualDirectoryUi.UrlRewriteRules))]
  [MapProperty(
    nameof(WebVirtualDirectory.Php5VersionsInstalled),
    nameof(WebVirtualDirectoryUi.Php5VersionsInstalled))]
  [MapProperty(
    nameof(WebVirtualDirectory.EnableAnonymousAccess),
    nameof(WebVirtualDirectoryUi.EnableAnonymousAccess))]
  [MapProperty(
    nameof(WebVirtualDirectory.EnableWindowsAuthentication),
    nameof(WebVirtualDirectoryUi.EnableWindowsAuthentication))]
  [MapProperty(
    nameof(WebVirtualDirectory.EnableBasicAuthentication),
    nameof(WebVirtualDirectoryUi.EnableBasicAuthentication))]
  [MapProperty(
    nameof(WebVirtualDirectory.EnableDynamicCompression),
    nameof(WebVirtualDirectoryUi.EnableDynamicCompression))]
  [MapProperty(
    nameof(WebVirtualDirectory.EnableStaticCompression),
    nameof(WebVirtualDirectoryUi.EnableStaticCompression))]
  [MapProperty(
    nameof(WebVirtualDirectory.ScriptErrorSentToBrowser),
    nameof(WebVirtualDirectoryUi.SendErrorsToBrowser))]
  [MapProperty(
    nameof(WebVirtualDirectory.ErrorMode),
    nameof(WebVirtualDirectoryUi.ErrorMode),
    Use = nameof(ToHttpErrorsModeUi))]
  [MapProperty(
    nameof(WebVirtualDirectory.CommonHeaders),
    nameof(WebVirtualDirectoryUi.CommonHeaders),
    Use = nameof(ToCommonHeadersUi))]
  [MapProperty(
    nameof(WebVirtualDirectory.ExistingResponse),
    nameof(WebVirtualDirectoryUi.ExistingResponse),
    Use = nameof(ToHttpErrorsExistingResponseUi))]
  [MapProperty(
    nameof(WebVirtualDirectory.MimeMaps),
    nameof(WebVirtualDirectoryUi.MimeMaps))]
  private static partial WebVirtualDirectoryUi ToWebVirtualDirectoryUiCore(WebVirtualDirectory source);

  /// <summary>
  /// Public entry point for the read direction. It wraps the generated mapping so that null input
  /// is allowed and extra values are added.
  /// </summary>
  public static WebVirtualDirectoryUi? ToWebVirtualDirectoryUi(WebVirtualDirectory? source)
  {
    // Null input returns null rather than calling the generated mapping, so callers must expect a
    // null result.
    if (source == null)
    {
      return null;
    }

    // The generated mapping runs first. The assignments below then fill members of the new object
    // that it leaves unset.
    var dto = ToWebVirtualDirectoryUiCore(source);
    // These values are read by key from the source, not from typed properties. Each lookup goes
    // through Safe.
    dto.WmSvcAvailable = Safe(() => source.GetValue<bool>("WmSvcAvailable"));
    dto.WmSvcSiteEnabled = Safe(() => source.GetValue<bool>("WmSvcSiteEnabled"));
    dto.WmSvcServiceUrl = Safe(() => source.GetValue<string>("WmSvcServiceUrl"));
    dto.WmSvcServicePort = Safe(() => source.GetValue<string>("WmSvcServicePort"));
    // The default port is a fixed string and does not depend on the source.
    dto.WmSvcDefaultPort = Safe(() => "8172");
    // True when the source flag is set or a password is present. Flag false with password "x"
    // gives true. Flag false with null or "" gives false.
    dto.UseExistingAnonymousUserPassword = Safe(() => source.UseExistingAnonymousUserPassword ||
        !string.IsNullOrEmpty(source.AnonymousUserPassword));
    // Same rule as above for the Web Deploy publishing password.
    dto.UseExistingWebDeployPublishingPassword = Safe(() => source.UseExistingWebDeployPublishingPassword ||
        !string.IsNullOrEmpty(source.WebDeployPublishingPassword));
    return dto;
  }

  /// <summary>
  /// The write direction lists the same property pairs as the private read mapping, reversed, with
  /// the non-UI converters for ErrorMode, CommonHeaders and ExistingResponse. It has no wrapper, so
  /// the post-step values set in ToWebVirtualDirectoryUi are not derived here.
  /// </summary>
  [MapProperty(
    nameof(WebVirtualDirectoryUi.EnableWritePermissions),
    nameof(WebVirtualDirectory.EnableWritePermissions))]
  [MapProperty(
    nameof(WebVirtualDirectoryUi.SharePointInstalled),
    nameof(WebVirtualDirectory.SharePointInstalled))]
  [MapProperty(
    nameof(WebVirtualDirectoryUi.HttpErrors),
    nameof(WebVirtualDirectory.HttpErrors))]
  [MapProperty(
    nameof(WebVirtualDirectoryUi.HttpHeaders),
    nameof(WebVirtualDirectory.HttpHeaders))]
  [MapProperty(
    nameof(WebVirtualDirectoryUi.UrlRewriteRules),
    nameof(WebVirtualDirectory.UrlRewriteRules))]
  [MapProperty(
    nameof(WebVirtualDirectoryUi.Php5VersionsInstalled),
    nameof(WebVirtualDirectory.Php5VersionsInstalled))]
  [MapProperty(
    nameof(WebVirtualDirectoryUi.EnableAnonymousAccess),
    nameof(WebVirtualDirectory.EnableAnonymousAccess))]
  [MapProperty(
    nameof(WebVirtualDirectoryUi.EnableWindowsAuthentication),
    nameof(WebVirtualDirectory.EnableWindowsAuthentication))]
  [MapProperty(
    nameof(WebVirtualDirectoryUi.EnableBasicAuthentication),
    nameof(WebVirtualDirectory.EnableBasicAuthentication))]
  [MapProperty(
    nameof(WebVirtualDirectoryUi.EnableDynamicCompression),
    nameof(WebVirtualDirectory.EnableDynamicCompression))]
  [MapProperty(
    nameof(WebVirtualDirectoryUi.EnableStaticCompression),
    nameof(WebVirtualDirectory.EnableStaticCompression))]
  [MapProperty(
    nameof(WebVirtualDirectoryUi.SendErrorsToBrowser),
    nameof(WebVirtualDirectory.ScriptErrorSentToBrowser))]
  [MapProperty(
    nameof(WebVirtualDirectoryUi.ErrorMode),
    nameof(WebVirtualDirectory.ErrorMode),
    Use = nameof(ToHttpErrorsMode))]
  [MapProperty(
    nameof(WebVirtualDirectoryUi.CommonHeaders),
    nameof(WebVirtualDirectory.CommonHeaders),
    Use = nameof(ToCommonHeaders))]
  [MapProperty(
    nameof(WebVirtualDirectoryUi.ExistingResponse),
    nameof(WebVirtualDirectory.ExistingResponse),
    Use = nameof(ToHttpErrorsExistingResponse))]
  [MapProperty(
    nameof(WebVirtualDirectoryUi.MimeMaps),
    nameof(WebVirtualDirectory.MimeMaps))]
  public static partial WebVirtualDirectory ToWebVirtualDirectory(WebVirtualDirectoryUi source);

  /// <summary>
  /// The certificate types differ in spelling (Organisation against Organization) and in casing
  /// (id, CSR, SAN, UserID, SiteID). Each pair is listed so those members are carried.
  /// </summary>
  [MapProperty(nameof(SSLCertificate.OrganisationUnit), nameof(SslCertificateUi.OrganizationUnit))]
  [MapProperty(nameof(SSLCertificate.Organisation), nameof(SslCertificateUi.Organization))]
  [MapProperty(nameof(SSLCertificate.UserID), nameof(SslCertificateUi.UserId))]
  [MapProperty(nameof(SSLCertificate.SiteID), nameof(SslCertificateUi.SiteId))]
  [MapProperty(nameof(SSLCertificate.CSRLength), nameof(SslCertificateUi.CsrLength))]
  [MapProperty(nameof(SSLCertificate.CSR), nameof(SslCertificateUi.Csr))]
  [MapProperty(nameof(SSLCertificate.id), nameof(SslCertificateUi.Id))]
  [MapProperty(nameof(SSLCertificate.SAN), nameof(SslCertificateUi.San))]
  public static partial SslCertificateUi ToSslCertificateUi(SSLCertificate source);

  /// <summary>
  /// The exact reverse of the eight pairs above. A member added to one list needs its partner here.
  /// </summary>
  [MapProperty(nameof(SslCertificateUi.Id), nameof(SSLCertificate.id))]
  [MapProperty(nameof(SslCertificateUi.Csr), nameof(SSLCertificate.CSR))]
  [MapProperty(nameof(SslCertificateUi.CsrLength), nameof(SSLCertificate.CSRLength))]
  [MapProperty(nameof(SslCertificateUi.SiteId), nameof(SSLCertificate.SiteID))]
  [MapProperty(nameof(SslCertificateUi.UserId), nameof(SSLCertificate.UserID))]
  [MapProperty(nameof(SslCertificateUi.Organization), nameof(SSLCertificate.Organisation))]
  [MapProperty(nameof(SslCertificateUi.OrganizationUnit), nameof(SSLCertificate.OrganisationUnit))]
  [MapProperty(nameof(SslCertificateUi.San), nameof(SSLCertificate.SAN))]
  public static partial SSLCertificate ToSSLCertificate(SslCertificateUi source);

  /// <summary>
  /// The parameter type is written in full so that it names the provider's WebUser. Groups is
  /// paired explicitly.
  /// </summary>
  [MapProperty(nameof(WebUser.Groups), nameof(WebUserUi.Groups))]
  public static partial WebUserUi ToWebUserUi(TalleRex.Providers.Base.Web.WebUser source);
}
