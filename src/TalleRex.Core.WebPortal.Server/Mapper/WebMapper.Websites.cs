/*
 * Converts website data between the provider-side WebSite type and the portal's WebsiteUi type in
 * both directions, and maps individual URL rewrite rules to the UI. ToWebsiteUi calls
 * ToWebsiteUiCore for the plain property copy, then fills WmSvc values read by key from the source
 * and two derived "use existing password" flags. ToWebSite is the reverse copy and does not read
 * the WmSvc values except the account name. Enums and nested collections go through the sibling
 * To… and AsAutoMapper… helpers of this partial class, and every method returns null for a null
 * source.
 */
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// Copies every directly matching WebSite property onto a new WebsiteUi, with no derived
    /// values. It is private so that callers go through ToWebsiteUi, which adds the WmSvc and
    /// password-flag fields on top of this result.
    /// </summary>
    private static WebsiteUi? ToWebsiteUiCore(WebSite? source)
    {
        // A null source yields null, so ToWebsiteUi can rely on a non-null result once it has
        // checked its own input.
        if (source == null)
        {
            return null;
        }

        // Name is written to both HostName here and Name below, and HttpRedirect to both
        // Redirection and HttpRedirect. ToWebSite reads HostName and Redirection back, so those
        // are the UI fields that survive a round trip.
        var target = new WebsiteUi
        {
            HostName = source.Name,
            Redirection = source.HttpRedirect,
            WebSiteStatus = ToWebsiteStatus(source.SiteState),
            UserId = source.UserId,
            UserName = source.UserName,
            CustomErrors = AsAutoMapper716(source.CustomErrors),
            IsDedicatedIP = source.IsDedicatedIP,
            SiteIPAddress = source.SiteIPAddress,
            SecuredFoldersInstalled = source.SecuredFoldersInstalled,
            SniEnabled = source.SniEnabled
        };
        target.Id = source.Id;
        target.PackageId = source.PackageId;
        target.AnonymousUsername = source.AnonymousUsername;
        target.UserOU = source.UserOU;
        target.AnonymousUserPassword = source.AnonymousUserPassword;
        target.ContentFullPath = source.ContentFullPath;
        target.ApplicationPool = source.ApplicationPool;
        target.ContentPath = source.ContentPath;
        target.EnableWritePermissions = source.EnableWritePermissions;
        target.EnableDirectoryBrowsing = source.EnableDirectoryBrowsing;
        target.EnableParentPaths = source.EnableParentPaths;
        // The UI name differs from the source name here: ScriptErrorSentToBrowser becomes
        // SendErrorsToBrowser, and ToWebSite maps it back the same way.
        target.SendErrorsToBrowser = source.ScriptErrorSentToBrowser;
        target.DedicatedApplicationPool = source.DedicatedApplicationPool;
        target.SharePointInstalled = source.SharePointInstalled;
        target.ConsoleUrl = source.ConsoleUrl;
        target.Php5VersionsInstalled = source.Php5VersionsInstalled;
        target.EnableAnonymousAccess = source.EnableAnonymousAccess;
        target.EnableWindowsAuthentication = source.EnableWindowsAuthentication;
        target.EnableBasicAuthentication = source.EnableBasicAuthentication;
        target.EnableDynamicCompression = source.EnableDynamicCompression;
        target.EnableStaticCompression = source.EnableStaticCompression;
        target.DefaultDocs = source.DefaultDocs;
        target.HttpRedirectEnabled = source.HttpRedirectEnabled;
        target.HttpRedirect = source.HttpRedirect;
        target.IsIIS = source.IsIIS;
        target.ParentSiteName = source.ParentSiteName;
        target.RedirectExactUrl = source.RedirectExactUrl;
        target.RedirectDirectoryBelow = source.RedirectDirectoryBelow;
        target.RedirectPermanent = source.RedirectPermanent;
        target.Name = source.Name;
        target.AspNetInstalled = source.AspNetInstalled;
        target.AspInstalled = source.AspInstalled;
        target.PhpInstalled = source.PhpInstalled;
        target.PerlInstalled = source.PerlInstalled;
        target.PythonInstalled = source.PythonInstalled;
        target.CgiBinInstalled = source.CgiBinInstalled;
        target.Enable32BitAppOnWin64 = source.Enable32BitAppOnWin64;
        // Enum fields go through named converters, and list fields go through the numbered
        // helpers, rather than being assigned directly.
        target.ErrorMode = ToHttpErrorsModeUi(source.ErrorMode);
        target.HttpErrors = AsAutoMapper321(source.HttpErrors);
        target.HttpHeaders = AsAutoMapper323(source.HttpHeaders);
        target.CommonHeaders = ToCommonHeadersUi(source.CommonHeaders);
        target.UrlRewriteRules = AsAutoMapper329(source.UrlRewriteRules);
        target.ExistingResponse = ToHttpErrorsExistingResponseUi(source.ExistingResponse);
        target.MimeMaps = AsAutoMapper325(source.MimeMaps);
        target.WebDeployPublishingAvailable = source.WebDeployPublishingAvailable;
        target.WebDeploySitePublishingEnabled = source.WebDeploySitePublishingEnabled;
        target.WebDeploySitePublishingProfile = source.WebDeploySitePublishingProfile;
        target.WebDeployPublishingAccount = source.WebDeployPublishingAccount;
        target.WebDeployPublishingPassword = source.WebDeployPublishingPassword;
        target.WmSvcAccountName = source.WmSvcAccountName;
        return target;
    }

    /// <summary>
    /// Public entry point for provider-to-UI mapping: builds the core copy first, then adds the
    /// fields that need key lookups or logic.
    /// </summary>
    public static WebsiteUi? ToWebsiteUi(WebSite? source)
    {
        if (source == null)
        {
            return null;
        }

        // The nullable declaration is only a type annotation. ToWebsiteUiCore returns null only
        // for a null source, which was excluded above, so target can be dereferenced below.
        WebsiteUi? target = ToWebsiteUiCore(source);

        // These four values are read by string key through GetValue rather than as typed
        // properties. Each read is wrapped in Safe, so a lookup is isolated from the rest of the
        // mapping.
        target.WmSvcAvailable = Safe(() => source.GetValue<bool>("WmSvcAvailable"));
        target.WmSvcSiteEnabled = Safe(() => source.GetValue<bool>("WmSvcSiteEnabled"));
        target.WmSvcServiceUrl = Safe(() => source.GetValue<string>("WmSvcServiceUrl"));
        target.WmSvcServicePort = Safe(() => source.GetValue<string>("WmSvcServicePort"));
        // The default port is a fixed literal and does not depend on the source site.
        target.WmSvcDefaultPort = Safe(() => "8172");

        // True when the source already says to reuse the password or when a password is present.
        // For example, a flag of false with AnonymousUserPassword "x" gives true, while a flag of
        // false with a null or "" password gives false.
        target.UseExistingAnonymousUserPassword = Safe(() =>
            source.UseExistingAnonymousUserPassword || !string.IsNullOrEmpty(source.AnonymousUserPassword));

        // Same rule as the anonymous-user flag, applied to the Web Deploy publishing password and
        // its flag.
        target.UseExistingWebDeployPublishingPassword = Safe(() =>
            source.UseExistingWebDeployPublishingPassword || !string.IsNullOrEmpty(source.WebDeployPublishingPassword));

        return target;
    }

    /// <summary>
    /// Maps a UI model back to a WebSite for the provider side. The values ToWebsiteUi added
    /// (WmSvcAvailable, WmSvcSiteEnabled, WmSvcServiceUrl, WmSvcServicePort, WmSvcDefaultPort) are
    /// not copied back, and the UI's separate Name and HttpRedirect are ignored in favour of
    /// HostName and Redirection.
    /// </summary>
    public static WebSite? ToWebSite(WebsiteUi? source)
    {
        if (source == null)
        {
            return null;
        }

        // SiteState is set by a direct enum cast, so it depends on both enums having the same
        // underlying numeric values; the other direction uses ToWebsiteStatus instead. UserId goes
        // through IntOrDefault because the UI value is not assigned directly.
        var target = new WebSite
        {
            SiteIPAddress = source.SiteIPAddress,
            IsDedicatedIP = source.IsDedicatedIP,
            SiteState = (global::TalleRex.Providers.Base.Common.ServerState)(source.WebSiteStatus),
            SecuredFoldersInstalled = source.SecuredFoldersInstalled,
            SniEnabled = source.SniEnabled,
            AnonymousUsername = source.AnonymousUsername,
            UserOU = source.UserOU,
            AnonymousUserPassword = source.AnonymousUserPassword,
            UseExistingAnonymousUserPassword = source.UseExistingAnonymousUserPassword,
            ContentFullPath = source.ContentFullPath,
            ContentPath = source.ContentPath,
            HttpRedirectEnabled = source.HttpRedirectEnabled,
            HttpRedirect = source.Redirection,
            DefaultDocs = source.DefaultDocs,
            MimeMaps = AsAutoMapper133(source.MimeMaps),
            HttpErrors = AsAutoMapper129(source.HttpErrors),
            ErrorMode = ToHttpErrorsMode(source.ErrorMode),
            CommonHeaders = ToCommonHeaders(source.CommonHeaders),
            UrlRewriteRules = AsAutoMapper144(source.UrlRewriteRules),
            ExistingResponse = ToHttpErrorsExistingResponse(source.ExistingResponse),
            ApplicationPool = source.ApplicationPool,
            EnableParentPaths = source.EnableParentPaths,
            ScriptErrorSentToBrowser = source.SendErrorsToBrowser,
            HttpHeaders = AsAutoMapper131(source.HttpHeaders),
            EnableWritePermissions = source.EnableWritePermissions,
            EnableDirectoryBrowsing = source.EnableDirectoryBrowsing,
            EnableAnonymousAccess = source.EnableAnonymousAccess,
            EnableWindowsAuthentication = source.EnableWindowsAuthentication,
            EnableBasicAuthentication = source.EnableBasicAuthentication,
            EnableDynamicCompression = source.EnableDynamicCompression,
            EnableStaticCompression = source.EnableStaticCompression,
            AspInstalled = source.AspInstalled,
            AspNetInstalled = source.AspNetInstalled,
            PhpInstalled = source.PhpInstalled,
            PerlInstalled = source.PerlInstalled,
            PythonInstalled = source.PythonInstalled,
            Enable32BitAppOnWin64 = source.Enable32BitAppOnWin64,
            DedicatedApplicationPool = source.DedicatedApplicationPool,
            ParentSiteName = source.ParentSiteName,
            RedirectExactUrl = source.RedirectExactUrl,
            RedirectDirectoryBelow = source.RedirectDirectoryBelow,
            RedirectPermanent = source.RedirectPermanent,
            CgiBinInstalled = source.CgiBinInstalled,
            SharePointInstalled = source.SharePointInstalled,
            ConsoleUrl = source.ConsoleUrl,
            Php5VersionsInstalled = source.Php5VersionsInstalled,
            CustomErrors = AsAutoMapper724(source.CustomErrors),
            WmSvcAccountName = source.WmSvcAccountName,
            WebDeployPublishingAccount = source.WebDeployPublishingAccount,
            WebDeployPublishingPassword = source.WebDeployPublishingPassword,
            UseExistingWebDeployPublishingPassword = source.UseExistingWebDeployPublishingPassword,
            WebDeployPublishingAvailable = source.WebDeployPublishingAvailable,
            WebDeploySitePublishingEnabled = source.WebDeploySitePublishingEnabled,
            WebDeploySitePublishingProfile = source.WebDeploySitePublishingProfile,
            Id = source.Id,
            PackageId = source.PackageId,
            Name = source.HostName,
            UserId = IntOrDefault(source.UserId),
            UserName = source.UserName
        };

        // The result is a new object, and nested lists and enums come from the helper conversions
        // above.
        return target;
    }

    /// <summary>
    /// Maps one provider URL rewrite rule to its UI form. Enums go through dedicated converters,
    /// and the condition and server-variable lists go through numbered helpers.
    /// </summary>
    public static UrlRewriteRuleUi? ToUrlRewriteRuleUi(UrlRewriteRule source)
    {
        // The parameter is not declared nullable, but a null rule is still accepted and maps to
        // null, which keeps element-wise list mapping tolerant of null entries.
        if (source == null)
        {
            return null;
        }

        // Status fields (StatusCode, SubStatusCode, StatusReason, StatusDescription) and the URL
        // action fields are copied unchanged; only the four enum-typed fields and two lists are
        // converted.
        var target = new UrlRewriteRuleUi
        {
            Name = source.Name,
            NegateThePattern = source.NegateThePattern,
            MatchThePatternType = ToUrlRewritePatternTypesUi(source.MatchThePatternType),
            Pattern = source.Pattern,
            IgnoreCase = source.IgnoreCase,
            ConditionGroupingType = ToUrlRewriteConditionGroupingTypesUi(source.ConditionGroupingType),
            Conditions = AsAutoMapper327(source.Conditions),
            TrackAllCaptures = source.TrackAllCaptures,
            ServerVariables = AsAutoMapper331(source.ServerVariables),
            ActionType = ToUrlRewriteActionTypesUi(source.ActionType),
            ActionUrl = source.ActionUrl,
            AppendQueryString = source.AppendQueryString,
            LogRewrittenUrl = source.LogRewrittenUrl,
            StopProcessing = source.StopProcessing,
            RedirectType = ToUrlRewriteRedirectTypesUi(source.RedirectType),
            StatusCode = source.StatusCode,
            SubStatusCode = source.SubStatusCode,
            StatusReason = source.StatusReason,
            StatusDescription = source.StatusDescription
        };

        return target;
    }
}
