/*
 * Converts web hosting policy settings in both directions between the flat, string-keyed
 * UserSettings store and the nested WebPolicyUi object, and converts backup report notification
 * settings between three booleans and one combined result flag. Each public converter returns null
 * for null input, builds the target in its own Construct step or Core call, then hands the pair to
 * a partial mapping method configured with Mapperly attributes. Booleans are stored as text via
 * ToString and read back with Convert.ToBoolean or bool.TryParse. Password and username policies
 * pass through helper parse and format calls, while common headers and URL rewrite rules are
 * stored as JSON text.
 */
using Riok.Mapperly.Abstractions;
using System.Globalization;
using System.Web;
using System.Linq;
using TalleRex.Core.WebPortal.Server.Helpers;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
	/// <summary>
	/// Reads every web policy key from the settings indexer into the matching nested UI group. A
	/// null source gives null. Otherwise Construct builds the whole object, and FillWebPolicyUiCore
	/// then runs on the same source and target pair, so anything it maps is applied after
	/// Construct's values.
	/// </summary>
	public static TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.WebPolicyUi? ToWebPolicyUi(TalleRex.EnterpriseServer.Base.Users.UserSettings source)
	{
		// Static local function, so it can only use its own parameter and cannot capture the outer
		// source.
		static TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.WebPolicyUi Construct(TalleRex.EnterpriseServer.Base.Users.UserSettings src)
		{
			TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.WebPolicyUi webPolicyUi = new TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.WebPolicyUi();
			// Convert.ToBoolean returns false for a null setting, reads "True" or "false" in any
			// letter case, and throws FormatException for any other text. String settings fall
			// back to an empty string so the UI never receives null.
			webPolicyUi.ParkingPage = new TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.WebPolicyParkingPageUi()
			{
				AddParkingPage = Convert.ToBoolean(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_PARKING_ADD_PARKING_PAGE]),
				AllowTokens = Convert.ToBoolean(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_PARKING_ENABLE_PARKING_TOKENS]),
				PageName = src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_PARKING_PAGE_NAME] ?? string.Empty,
				PageContent = src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_PARKING_PAGE_CONTENT] ?? string.Empty,
			};
			webPolicyUi.WebPublishingProfile = new TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.WebPublishingProfileUi()
			{
				PublishingProfile = src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_PUBLISHING_PROFILE] ?? string.Empty,
			};
			// Both the publishing and remote management policies are parsed with all three flags
			// true. The save side formats these two keys with the same three flags, so they
			// round-trip in the same shape.
			webPolicyUi.WebPublishingPasswordPolicy = WebMapper.ToPasswordPolicyExtendedUi(TalleRex.EnterpriseServer.Base.Users.Helpers.UserPasswordPolicyHelper.ParseUserPasswordPolicy(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_DEPLOY_PUBLISHING_PASSWORD], true, true, true));
			webPolicyUi.RemoteManagementPasswordPolicy = WebMapper.ToPasswordPolicyExtendedUi(TalleRex.EnterpriseServer.Base.Users.Helpers.UserPasswordPolicyHelper.ParseUserPasswordPolicy(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_REMOTE_MANAGEMENT_PASSWORD], true, true, true));

			// webPolicyUi2 is the same reference as webPolicyUi, so assigning Defaults through it
			// sets it on the object being built.
			TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.WebPolicyUi webPolicyUi2 = webPolicyUi;
			TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.WebPolicyDefaultSettingsUi webPolicyDefaultSettingsUi = new TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.WebPolicyDefaultSettingsUi();
			webPolicyDefaultSettingsUi.DefaultHostname = src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_DEFAULTS_HOSTNAME] ?? string.Empty;
			// Stored default documents may be separated by commas or semicolons and are shown one
			// per line. For example, "index.html;default.aspx,home.htm" becomes
			// "index.html\ndefault.aspx\nhome.htm". Split does not trim, so "a.htm, b.htm" keeps
			// the leading space on the second line. A null, empty or whitespace-only value gives
			// an empty string.
			webPolicyDefaultSettingsUi.DefaultDocuments = (!string.IsNullOrWhiteSpace(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_DEFAULTS_DOCUMENTS]) ? string.Join("\n", src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_DEFAULTS_DOCUMENTS].Split(new char[] { ',', ';' })) : string.Empty);
			webPolicyUi2.Defaults = webPolicyDefaultSettingsUi;
			// Most flags here become false when the key is null. Static compression, dynamic
			// compression and CPU throttling use bool.TryParse instead and fall back to true, so a
			// missing or unreadable value turns them on. Those three never throw on bad text.
			webPolicyUi.GeneralSettings = new TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.WebPolicyGeneralSettingsUi()
			{
				WritePermissionsEnabled = Convert.ToBoolean(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_GENERAL_ENABLE_WRITE_PERMISSIONS]),
				DirectoryBrowsingEnabled = Convert.ToBoolean(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_GENERAL_ENABLE_DIRECTORY_BROWSING]),
				ParentPathsEnabled = Convert.ToBoolean(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_GENERAL_ENABLE_PARENT_PATHS]),
				SendErrorsToBrowserEnabled = Convert.ToBoolean(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_GENERAL_ENABLE_SEND_ERRORS_TO_BROWSER]),
				DedicatedApplicationPoolEnabled = Convert.ToBoolean(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_GENERAL_ENABLE_DEDICATED_POOL]),
				AnonymousAccessEnabled = Convert.ToBoolean(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_GENERAL_ENABLE_ANONYMOUS_ACCESS]),
				AuthWindowsIntegratedEnabled = Convert.ToBoolean(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_GENERAL_ENABLE_WINDOWS_AUTH]),
				AuthBasicEnabled = Convert.ToBoolean(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_GENERAL_ENABLE_BASIC_AUTH]),
				CompressionStaticEnabled = (bool.TryParse(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_GENERAL_ENABLE_STATIC_COMPRESSION], out var v) ? v : true),
				CompressionDynamicEnabled = (bool.TryParse(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_GENERAL_ENABLE_DYNAMIC_COMPRESSION], out var v2) ? v2 : true),
				CpuThrottlingEnabled = (bool.TryParse(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_GENERAL_ENABLE_CPU_THROTTLING], out var v3) ? v3 : true),
				LetsEncryptCustomEmail = src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_LETS_ENCRYPT_EMAIL] ?? string.Empty,
				IncludeZoneTemplateByDefault = Convert.ToBoolean(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_GENERAL_INCLUDE_ZONE_TEMPLATE_BY_DEFAULT], CultureInfo.InvariantCulture),
			};
			// Language flags follow the same Convert.ToBoolean rules as above. The ASP.NET and PHP
			// versions are copied as plain text.
			webPolicyUi.Extensions = new TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.WebPolicyExtensionsUi()
			{
				AspEnabled = Convert.ToBoolean(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_EXTENSIONS_IS_ASP_INSTALLED]),
				PerlEnabled = Convert.ToBoolean(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_EXTENSIONS_IS_PERL_INSTALLED]),
				PythonEnabled = Convert.ToBoolean(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_EXTENSIONS_IS_PYTHON_INSTALLED]),
				CgiBinEnabled = Convert.ToBoolean(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_EXTENSIONS_IS_CGIBIN_INSTALLED]),
				AspVersion = src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_EXTENSIONS_ASPNET_INSTALLED_VERSION] ?? string.Empty,
				PhpVersion = src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_EXTENSIONS_PHP_INSTALLED_VERSION] ?? string.Empty,
			};
			// Each username policy string is parsed by UsernamePolicyHelper and then converted to
			// its UI shape. The save side formats these keys back with FormatUsernamePolicy.
			webPolicyUi.AnonymousAccountNamePolicy = WebMapper.ToUsernamePolicyUi(TalleRex.EnterpriseServer.Base.Users.Helpers.UsernamePolicyHelper.ParseUsernamePolicy(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_POLICIES_ANONYMOUS_ACCOUNT_NAME]));
			webPolicyUi.VirtualDirectoriesNamePolicy = WebMapper.ToUsernamePolicyUi(TalleRex.EnterpriseServer.Base.Users.Helpers.UsernamePolicyHelper.ParseUsernamePolicy(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_POLICIES_VIRTUAL_DIR_NAME]));
			webPolicyUi.SecWebFoldersUserNamePolicy = WebMapper.ToUsernamePolicyUi(TalleRex.EnterpriseServer.Base.Users.Helpers.UsernamePolicyHelper.ParseUsernamePolicy(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_POLICIES_SEC_FOLDER_NAME]));
			// The secured folder password policy is parsed with flags false, false and true,
			// unlike the publishing and remote management policies, which use three true flags.
			webPolicyUi.SecWebFoldersUserPasswordPolicy = WebMapper.ToPasswordPolicyExtendedUi(TalleRex.EnterpriseServer.Base.Users.Helpers.UserPasswordPolicyHelper.ParseUserPasswordPolicy(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_POLICIES_SEC_FOLDER_PASSWORD], false, false, true));
			webPolicyUi.SecWebFoldersGroupNamePolicy = WebMapper.ToUsernamePolicyUi(TalleRex.EnterpriseServer.Base.Users.Helpers.UsernamePolicyHelper.ParseUsernamePolicy(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_POLICIES_SEC_FOLDER_GROUP_NAME]));
			// Folder paths are copied verbatim, with null turned into an empty string.
			// RandomizeDomainName uses the same Convert.ToBoolean rules as the other flags.
			webPolicyUi.WebSiteFolders = new TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.WebPolicySiteFoldersUi()
			{
				RootFolder = src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_FOLDERS_ROOT] ?? string.Empty,
				LogsFolder = src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_FOLDERS_LOGS] ?? string.Empty,
				DataFolder = src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_FOLDERS_DATA] ?? string.Empty,
				PHPLogsAndSessionsFolder = src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_FOLDERS_PHP] ?? string.Empty,
				RandomizeDomainName = Convert.ToBoolean(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_FOLDERS_RANDOMIZE_DOMAIN_STRING]),
			};
			webPolicyUi.WordpressSettings = new TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.WebPolicyWordpressSettingsUi()
			{
				UrlRewriteRules = src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_WORDPRESS_URL_REWRITE_RULES] ?? string.Empty,
			};
			// The stored header string is parsed into provider HttpHeader objects by
			// ToListHttpHeader, and ToList then converts each one with ToHttpHeaderUi. The save
			// side reverses this with ToHttpHeader and ToStringValue.
			webPolicyUi.CustomHeaders = WebMapper.ToList<TalleRex.Providers.Base.Web.HttpHeader, TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.HttpHeaderUi>(WebMapper.ToListHttpHeader(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_CUSTOM_HEADERS]), new Func<TalleRex.Providers.Base.Web.HttpHeader, TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.HttpHeaderUi>(WebMapper.ToHttpHeaderUi));
			webPolicyUi.FileManagerSettings = new TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.FileManagerSettingsUi()
			{
				EditableExtensions = src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_FILE_MANAGER_EDITABLE_EXTENSIONS] ?? string.Empty,
				DisableIISRequestFiltering = Convert.ToBoolean(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_FILE_MANAGER_DISABLE_IIS_REQUEST_FILTERING]),
			};

			//Advanced Web Polices Additional Fields
			//Headers
			TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.WebPolicyUi result = webPolicyUi;
			// Both JSON values are read inside one try block. Newtonsoft throws for a null input
			// string and for malformed JSON. If either read throws, the catch resets both
			// properties, so a bad rewrite-rules value also discards common headers that had
			// already deserialized.
			try
			{
				// JSON text of "null" deserializes to null, and that case is replaced with a new,
				// empty CommonHeadersUi.
				result.CommonHeaders = (Newtonsoft.Json.JsonConvert.DeserializeObject<TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.CommonHeadersUi>(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_COMMON_HEADERS]) ?? new TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.CommonHeadersUi());
				result.UrlRewriteRules = (Newtonsoft.Json.JsonConvert.DeserializeObject<TalleRex.Core.WebPortal.Dto.Web.UrlRewriteRuleUi[]>(src[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_URL_REWRITE_RULES]) ?? Array.Empty<TalleRex.Core.WebPortal.Dto.Web.UrlRewriteRuleUi>());
			}
			catch
			{
				result.CommonHeaders = new TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.CommonHeadersUi();
				result.UrlRewriteRules = Array.Empty<TalleRex.Core.WebPortal.Dto.Web.UrlRewriteRuleUi>();
			}

			// This flag is derived rather than stored. A blank custom email means the space
			// owner's email is used. The save side writes null for the email when this flag is
			// true, so that choice survives a round trip.
			result.GeneralSettings.LetsEncryptUseSpaceOwnerEmail = string.IsNullOrWhiteSpace(result.GeneralSettings.LetsEncryptCustomEmail);
			return result;
		}

		// The null check comes after the local function declaration but runs before Construct is
		// called.
		if (source is null)
		{
			return null;
		}

		TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.WebPolicyUi target = Construct(source);
		// Runs after Construct, so it sees a fully built target.
		FillWebPolicyUiCore(source, target);
		return target;
	}

	/// <summary>
	/// "Item" is the compiler's name for the UserSettings indexer and is excluded as a mapping
	/// target. The three password policies, CommonHeaders and UrlRewriteRules are excluded as
	/// sources because Construct already writes them in helper-formatted or JSON form.
	/// </summary>
	[MapperIgnoreTarget("Item")]
	[MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.WebPolicyUi.WebPublishingPasswordPolicy))]
	[MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.WebPolicyUi.RemoteManagementPasswordPolicy))]
	[MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.WebPolicyUi.SecWebFoldersUserPasswordPolicy))]

	//Advanced Web Polices Additional Fields
	//Headers
	[MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.WebPolicyUi.CommonHeaders))]
	//Rewrites
	[MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.WebPolicyUi.UrlRewriteRules))]
	private static partial void FillUserSettingsTypeCore(TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.WebPolicyUi source, TalleRex.EnterpriseServer.Base.Users.UserSettings target);

	/// <summary>
	/// This is the inverse of ToWebPolicyUi. A null source gives null. Otherwise Construct writes
	/// every web policy key, then FillUserSettingsTypeCore maps the remaining members onto the same
	/// settings object.
	/// </summary>
	public static TalleRex.EnterpriseServer.Base.Users.UserSettings? ToUserSettings(TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.WebPolicyUi source)
	{
		static TalleRex.EnterpriseServer.Base.Users.UserSettings Construct(TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.WebPolicyUi src)
		{
			// Every nested group on src must be non-null, because Construct dereferences
			// ParkingPage, GeneralSettings and the other groups without checks.
			TalleRex.EnterpriseServer.Base.Users.UserSettings userSettings = new TalleRex.EnterpriseServer.Base.Users.UserSettings();
			// bool.ToString produces "True" or "False", which Convert.ToBoolean and bool.TryParse
			// both read back on the load side.
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_PARKING_ADD_PARKING_PAGE] = src.ParkingPage.AddParkingPage.ToString();
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_PARKING_ENABLE_PARKING_TOKENS] = src.ParkingPage.AllowTokens.ToString();
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_PARKING_PAGE_NAME] = src.ParkingPage.PageName;
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_PARKING_PAGE_CONTENT] = src.ParkingPage.PageContent;
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_PUBLISHING_PROFILE] = src.WebPublishingProfile.PublishingProfile;
			// The policy is converted back to the extended model and formatted with the same three
			// true flags it is parsed with.
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_DEPLOY_PUBLISHING_PASSWORD] = TalleRex.EnterpriseServer.Base.Users.Helpers.UserPasswordPolicyHelper.FormatUserPasswordPolicy(WebMapper.ToUserPasswordPolicyExtended(src.WebPublishingPasswordPolicy), true, true, true);
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_REMOTE_MANAGEMENT_PASSWORD] = TalleRex.EnterpriseServer.Base.Users.Helpers.UserPasswordPolicyHelper.FormatUserPasswordPolicy(WebMapper.ToUserPasswordPolicyExtended(src.RemoteManagementPasswordPolicy), true, true, true);
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_DEFAULTS_HOSTNAME] = src.Defaults.DefaultHostname;
			// Splits the multiline editor text on line feeds, carriage returns, semicolons and
			// commas via Utils.ParseDelimitedString and joins the parts with commas. For example,
			// "index.html\r\ndefault.aspx;home.htm" is stored as
			// "index.html,default.aspx,home.htm", which the load side turns back into one name per
			// line.
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_DEFAULTS_DOCUMENTS] = string.Join(",", TalleRex.Core.WebPortal.Server.Helpers.Utils.ParseDelimitedString(src.Defaults.DefaultDocuments, '\n', '\r', ';', ','));
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_GENERAL_ENABLE_WRITE_PERMISSIONS] = src.GeneralSettings.WritePermissionsEnabled.ToString();
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_GENERAL_ENABLE_DIRECTORY_BROWSING] = src.GeneralSettings.DirectoryBrowsingEnabled.ToString();
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_GENERAL_ENABLE_PARENT_PATHS] = src.GeneralSettings.ParentPathsEnabled.ToString();
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_GENERAL_ENABLE_DEDICATED_POOL] = src.GeneralSettings.DedicatedApplicationPoolEnabled.ToString();
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_GENERAL_ENABLE_ANONYMOUS_ACCESS] = src.GeneralSettings.AnonymousAccessEnabled.ToString();
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_GENERAL_ENABLE_WINDOWS_AUTH] = src.GeneralSettings.AuthWindowsIntegratedEnabled.ToString();
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_GENERAL_ENABLE_BASIC_AUTH] = src.GeneralSettings.AuthBasicEnabled.ToString();
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_GENERAL_ENABLE_STATIC_COMPRESSION] = src.GeneralSettings.CompressionStaticEnabled.ToString();
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_GENERAL_ENABLE_DYNAMIC_COMPRESSION] = src.GeneralSettings.CompressionDynamicEnabled.ToString();
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_GENERAL_ENABLE_CPU_THROTTLING] = src.GeneralSettings.CpuThrottlingEnabled.ToString();
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_GENERAL_INCLUDE_ZONE_TEMPLATE_BY_DEFAULT] = src.GeneralSettings.IncludeZoneTemplateByDefault.ToString(CultureInfo.InvariantCulture);
			// Stores null rather than the typed email when the owner's email is chosen. The load
			// side then sees a blank value and sets LetsEncryptUseSpaceOwnerEmail back to true.
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_LETS_ENCRYPT_EMAIL] = (src.GeneralSettings.LetsEncryptUseSpaceOwnerEmail ? null : src.GeneralSettings.LetsEncryptCustomEmail);
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_GENERAL_ENABLE_SEND_ERRORS_TO_BROWSER] = src.GeneralSettings.SendErrorsToBrowserEnabled.ToString();
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_EXTENSIONS_IS_ASP_INSTALLED] = src.Extensions.AspEnabled.ToString();
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_EXTENSIONS_IS_PERL_INSTALLED] = src.Extensions.PerlEnabled.ToString();
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_EXTENSIONS_IS_PYTHON_INSTALLED] = src.Extensions.PythonEnabled.ToString();
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_EXTENSIONS_IS_CGIBIN_INSTALLED] = src.Extensions.CgiBinEnabled.ToString();
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_EXTENSIONS_ASPNET_INSTALLED_VERSION] = src.Extensions.AspVersion;
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_EXTENSIONS_PHP_INSTALLED_VERSION] = src.Extensions.PhpVersion;
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_POLICIES_ANONYMOUS_ACCOUNT_NAME] = TalleRex.EnterpriseServer.Base.Users.Helpers.UsernamePolicyHelper.FormatUsernamePolicy(WebMapper.ToUsernamePolicy(src.AnonymousAccountNamePolicy));
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_POLICIES_VIRTUAL_DIR_NAME] = TalleRex.EnterpriseServer.Base.Users.Helpers.UsernamePolicyHelper.FormatUsernamePolicy(WebMapper.ToUsernamePolicy(src.VirtualDirectoriesNamePolicy));
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_POLICIES_SEC_FOLDER_NAME] = TalleRex.EnterpriseServer.Base.Users.Helpers.UsernamePolicyHelper.FormatUsernamePolicy(WebMapper.ToUsernamePolicy(src.SecWebFoldersUserNamePolicy));
			// The secured folder password policy is formatted with flags false, false and false.
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_POLICIES_SEC_FOLDER_PASSWORD] = TalleRex.EnterpriseServer.Base.Users.Helpers.UserPasswordPolicyHelper.FormatUserPasswordPolicy(WebMapper.ToUserPasswordPolicyExtended(src.SecWebFoldersUserPasswordPolicy), false, false, false);
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_POLICIES_SEC_FOLDER_GROUP_NAME] = TalleRex.EnterpriseServer.Base.Users.Helpers.UsernamePolicyHelper.FormatUsernamePolicy(WebMapper.ToUsernamePolicy(src.SecWebFoldersGroupNamePolicy));
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_FOLDERS_ROOT] = src.WebSiteFolders.RootFolder;
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_FOLDERS_LOGS] = src.WebSiteFolders.LogsFolder;
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_FOLDERS_DATA] = src.WebSiteFolders.DataFolder;
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_FOLDERS_PHP] = src.WebSiteFolders.PHPLogsAndSessionsFolder;
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_FOLDERS_RANDOMIZE_DOMAIN_STRING] = src.WebSiteFolders.RandomizeDomainName.ToString();
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_WORDPRESS_URL_REWRITE_RULES] = src.WordpressSettings.UrlRewriteRules;
			// Each UI header is converted to a provider HttpHeader, and the list is flattened into
			// one string by ToStringValue.
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_CUSTOM_HEADERS] = WebMapper.ToStringValue(WebMapper.ToList<TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.HttpHeaderUi, TalleRex.Providers.Base.Web.HttpHeader>(src.CustomHeaders, new Func<TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies.HttpHeaderUi, TalleRex.Providers.Base.Web.HttpHeader>(WebMapper.ToHttpHeader)));

			// Common headers and rewrite rules are stored as JSON text, which the load side
			// deserializes with an empty fallback.
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_COMMON_HEADERS] = Newtonsoft.Json.JsonConvert.SerializeObject(src.CommonHeaders);
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_URL_REWRITE_RULES] = Newtonsoft.Json.JsonConvert.SerializeObject(src.UrlRewriteRules);
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_FILE_MANAGER_EDITABLE_EXTENSIONS] = src.FileManagerSettings.EditableExtensions;
			userSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.WEB_POLICY_FILE_MANAGER_DISABLE_IIS_REQUEST_FILTERING] = src.FileManagerSettings.DisableIISRequestFiltering.ToString();
			return userSettings;
		}

		if (source is null)
		{
			return null;
		}

		TalleRex.EnterpriseServer.Base.Users.UserSettings result1 = Construct(source);
		FillUserSettingsTypeCore(source, result1);
		return result1;
	}

	/// <summary>
	/// The Success, Warning and Error booleans have no direct counterpart in the generated mapping.
	/// The public wrapper folds them into ResultFlag.
	/// </summary>
	[MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportNotificationSettingsUi.Warning))]
	[MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportNotificationSettingsUi.Success))]
	[MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportNotificationSettingsUi.Error))]
	private static partial TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportNotificationSettings? ToBackupReportNotificationSettingsCore(TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportNotificationSettingsUi? source);

	/// <summary>
	/// Maps the other members through the Core method, then builds ResultFlag from the three
	/// booleans. For example, Success true, Error false and Warning true gives Success | Warning.
	/// All three false leaves the enum's default value.
	/// </summary>
	public static TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportNotificationSettings? ToBackupReportNotificationSettings(this TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportNotificationSettingsUi? source)
	{
		if (source is null)
		{
			return null;
		}

		// The Core result is used without a null check; the source has already been checked for
		// null above.
		TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportNotificationSettings result = ToBackupReportNotificationSettingsCore(source);
		TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportNotificationSettingsUi src = source;
		TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportNotificationSettings target = result;
		// Starts from the enum's default value, and each true boolean ORs in its own member.
		TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportObjectResultFlag @default = default(TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportObjectResultFlag);
		if (src.Success)
		{
			@default |= TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportObjectResultFlag.Success;
		}

		if (src.Error)
		{
			@default |= TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportObjectResultFlag.Error;
		}

		if (src.Warning)
		{
			@default |= TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportObjectResultFlag.Warning;
		}

		target.ResultFlag = @default;
		return result;
	}

	/// <summary>
	/// The three booleans are excluded from the generated mapping because the public wrapper sets
	/// them from ResultFlag afterward.
	/// </summary>
	[MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportNotificationSettingsUi.Warning))]
	[MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportNotificationSettingsUi.Success))]
	[MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportNotificationSettingsUi.Error))]
	private static partial TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportNotificationSettingsUi? ToBackupReportNotificationSettingsUiCore(TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportNotificationSettings? source);

	/// <summary>
	/// The inverse of the fold above. A null source gives null. Otherwise the Core method maps the
	/// other members, then each boolean is set by testing its flag in ResultFlag.
	/// </summary>
	public static TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportNotificationSettingsUi? ToBackupReportNotificationSettingsUi(TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportNotificationSettings? source)
	{
		if (source is null)
		{
			return null;
		}

		TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportNotificationSettingsUi result = ToBackupReportNotificationSettingsUiCore(source);
		TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportNotificationSettings src = source;
		TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportNotificationSettingsUi target = result;
		// Each test masks ResultFlag with one member and compares against it. For example,
		// ResultFlag = Error | Warning gives Error true, Success false and Warning true.
		target.Error = (src.ResultFlag & TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportObjectResultFlag.Error) == TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportObjectResultFlag.Error;
		target.Success = (src.ResultFlag & TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportObjectResultFlag.Success) == TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportObjectResultFlag.Success;
		target.Warning = (src.ResultFlag & TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportObjectResultFlag.Warning) == TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportObjectResultFlag.Warning;
		return result;
	}

	/// <summary>
	/// Enum conversions in both directions, declared partial so the mapping generator supplies the
	/// bodies.
	/// </summary>
	public static partial TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportViewTypeUi ToBackupReportViewTypeUi(TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportViewType source);
	public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportViewType ToBackupReportViewType(this TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportViewTypeUi source);

	/// <summary>
	/// The source member "User" is excluded from this mapping.
	/// </summary>
	[MapperIgnoreSource("User")]
	public static partial TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.AzureBackupsProtectedItemsSettingsUi? ToAzureBackupsProtectedItemsSettingsUi(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureBackupsProtectedItemsSettings? source);
}
