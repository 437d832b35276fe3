/*
 * Describes a virtual directory or site: anonymous user, content paths and application pool,
 * permission, authentication and compression flags, redirects, installed runtimes, errors,
 * headers, rewrite rules, MIME maps, and Web Deploy and WMSvc settings. WebsiteUi and
 * SharedSslFolderUi derive from it, so every field here belongs to them too. The Common namespace
 * supplies WriteOnlySecret for the password fields.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;

namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class WebVirtualDirectoryUi
	{
		public int Id { get; set; }
		public int PackageId { get; set; }
		public string AnonymousUsername { get; set; }
		public string UserOU { get; set; }

		[WriteOnlySecret]
		public string AnonymousUserPassword { get; set; }
		/// <summary>
		/// Starts true, as does UseExistingWebDeployPublishingPassword; every other bool here
		/// starts false.
		/// </summary>
		public bool UseExistingAnonymousUserPassword { get; set; } = true;
		/// <summary>
		/// ContentFullPath and ContentPath are separate strings, and this class does not derive one
		/// from the other.
		/// </summary>
		public string ContentFullPath { get; set; }
		public string ApplicationPool { get; set; }
		public string ContentPath { get; set; }
		public bool EnableWritePermissions { get; set; }
		public bool EnableDirectoryBrowsing { get; set; }
		public bool EnableParentPaths { get; set; }
		public bool SendErrorsToBrowser { get; set; }
		public bool DedicatedApplicationPool { get; set; }
		public bool SharePointInstalled { get; set; }
		public string ConsoleUrl { get; set; }
		public string Php5VersionsInstalled { get; set; }
		public bool EnableAnonymousAccess { get; set; }
		public bool EnableWindowsAuthentication { get; set; }
		public bool EnableBasicAuthentication { get; set; }
		public bool EnableDynamicCompression { get; set; }
		public bool EnableStaticCompression { get; set; }
		public string DefaultDocs { get; set; }
		public bool HttpRedirectEnabled { get; set; }
		/// <summary>
		/// HttpRedirect holds the target, and the three Redirect flags below are independent
		/// booleans.
		/// </summary>
		public string HttpRedirect { get; set; }
		public bool IsIIS { get; set; }
		public string ParentSiteName { get; set; }
		public bool RedirectExactUrl { get; set; }
		public bool RedirectDirectoryBelow { get; set; }
		public bool RedirectPermanent { get; set; }
		public string Name { get; set; }
		public string AspNetInstalled { get; set; }
		public bool AspInstalled { get; set; }
		public string PhpInstalled { get; set; }
		public bool PerlInstalled { get; set; }
		public bool PythonInstalled { get; set; }
		public bool CgiBinInstalled { get; set; }
		public bool Enable32BitAppOnWin64 { get; set; }
		public HttpErrorsModeUi ErrorMode { get; set; }
		/// <summary>
		/// These arrays start null, not empty, so readers must check before enumerating.
		/// </summary>
		public HttpErrorUi[] HttpErrors { get; set; }
		public HttpHeaderUi[] HttpHeaders { get; set; }
		/// <summary>
		/// Settings resolves as TalleRex.Core.WebPortal.Dto.Settings because this file's namespace
		/// is nested under TalleRex.Core.WebPortal.Dto.
		/// </summary>
		public Settings.Policies.WebPolicies.CommonHeadersUi CommonHeaders { get; set; }
		public UrlRewriteRuleUi[] UrlRewriteRules { get; set; }
		public HttpErrorsExistingResponseUi ExistingResponse { get; set; }
		public MimeMapUi[] MimeMaps { get; set; }
		// webdeploy
		public bool WebDeployPublishingAvailable { get; set; }
		public bool WebDeploySitePublishingEnabled { get; set; }
		public string WebDeploySitePublishingProfile { get; set; }
		public string WebDeployPublishingAccount { get; set; }

		[WriteOnlySecret]
		public string WebDeployPublishingPassword { get; set; }
		public bool UseExistingWebDeployPublishingPassword { get; set; } = true;

		// wmsvc
		public bool WmSvcAvailable { get; set; }
		public bool WmSvcSiteEnabled { get; set; }
		public string WmSvcServiceUrl { get; set; }
		/// <summary>
		/// Both WMSvc ports are strings, not ints, so any numeric check must parse them.
		/// </summary>
		public string WmSvcServicePort { get; set; }
		public string WmSvcDefaultPort { get; set; }
		public string WmSvcAccountName { get; set; }
	}
}
