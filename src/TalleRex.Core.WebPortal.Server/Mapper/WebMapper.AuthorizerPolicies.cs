/*
 * Converts portal policy DTOs to and from the EnterpriseServer UserSettings string bag, covering
 * photos, authorizer, access-to-authorizer, documentation-authorizer and documents policies. Each
 * read pairs a Mapperly-generated Core method, which copies plain properties, with hand-written
 * decoding of string-keyed entries wrapped in Safe or Eval lambdas. Each write first builds a
 * fresh UserSettings holding the keyed entries through ConstructUserSettings, then runs the
 * generated FillUserSettingsTypeCore on that same instance. Numbers and booleans are written with
 * the invariant culture so the invariant-culture parsers on the read side accept them.
 */
using System.Linq;
using TalleRex.Base;
using TalleRex.Core.WebPortal.Dto;
using Riok.Mapperly.Abstractions;
using System.Text.Json;

using TalleRex.Providers.Base;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
using System;
using System.Globalization;
using TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess;

namespace TalleRex.Core.WebPortal.Server.Mapper;
/// <summary>
/// A static class used to convert between PortalServer dto and their EnterpriseServer equivalent.
/// </summary>
/// <remarks>
/// Partial to allow for specialized implementation of certain mappings.
/// </remarks>
public static partial class WebMapper {
	/// <summary>
	/// Returns null for null input; otherwise builds the keyed entries first and then lets the fill
	/// step copy the remaining mapped properties onto that same instance.
	/// </summary>
	public static UserSettings ToUserSettings( PhotosPolicyUi source)
	{
		if (source is null) return null;
		var target = ConstructUserSettings(source);
		FillUserSettingsTypeCore(source, target);
		return target;
	}

	/// <summary>
	/// The flag is stored as "True" or "False". A null connection string becomes empty and is
	/// trimmed, so "  abc " is stored as "abc". AvailableHours is stored as its integer enum value,
	/// not as its name.
	/// </summary>
	private static UserSettings ConstructUserSettings( PhotosPolicyUi src ) {
		var target = new UserSettings {
			[ UserSettings.DOCUMENTATION_ENABLE_PHOTOS ] = src.PhotosEnabled.ToString( CultureInfo.InvariantCulture ),
			[ UserSettings.DOCUMENTATION_AZURE_BLOB_CONNECTION ] = ( src.BlobStorageConnectionString ?? string.Empty ).Trim(),
			[ UserSettings.DOCUMENTATION_PHOTOS_AVAILABLE_HOURS ] = ( ( int )src.AvailableHours ).ToString( CultureInfo.InvariantCulture )
		};
		return target;
	}

	/// <summary>
	/// Settings is ignored because the public wrapper decodes the keyed entries by hand after this
	/// generated copy runs.
	/// </summary>
	[MapperIgnoreTarget (nameof( UserSettings.Settings ))]
	private static partial AuthorizerPolicyUi
	ToAuthorizerPolicyUiCore( UserSettings source );

	public static AuthorizerPolicyUi ToAuthorizerPolicyUi( UserSettings source )
	{
		if (source is null) return null;
		var result = ToAuthorizerPolicyUiCore( source );
		// Peers are stored as comma-separated integer ids. For example, " 3, ,7" is trimmed and
		// its empty entry is dropped, giving [3, 7]. A missing key gives an empty array, and any
		// non-numeric entry makes Convert.ToInt32 throw inside the lambda given to Eval.
		result.DocAuthorizerPeer = Eval(
			() => (source[UserSettings.DOCUMENTATION_AUTHORIZER_PEER] ?? "")
			.Split( ',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries )
			.Select(x=> Convert.ToInt32(x, CultureInfo.InvariantCulture)).ToArray()
			);
		// Enum.TryParse accepts both member names and numeric strings, so the integer written by
		// ConstructUserSettings reads back. Hours24 is used only when parsing fails.
		result.DocAvailableHours = Safe( () => Enum.TryParse(source[UserSettings.DOCUMENTATION_AUTHORIZER_AVAILABLE_HOURS], out DocAccessPeriod temp) ? temp : DocAccessPeriod.Hours24);
		// Convert.ToBoolean on a null string returns false and compares "true" and "false"
		// case-insensitively. Any other text throws inside the Safe lambda.
		result.DocOverrideAuthorizerPeerEnabled = Safe (() => Convert.ToBoolean(source[UserSettings.DOCUMENTATION_ENABLE_OVERRIDE_AUTHORIZER_PEER_FOR_ORG], CultureInfo.InvariantCulture));
		result.DocAllowDisableAuthorizationMessageSending = Safe(() => Convert.ToBoolean(source[UserSettings.DOCUMENTATION_ALLOW_TO_DISABLE_SENDING_AUTHORIZATION_MESSAGE], CultureInfo.InvariantCulture));
		// Falls back to the UserSettings default constant when the value is missing or not an
		// invariant-culture integer.
		result.DocRequestConfirmationLinkExpiresInHours = Safe (() => int.TryParse (source[UserSettings.DOCUMENTATION_REQUEST_CONFIRMATION_LINK_EXPIRATION_IN_HOURS], CultureInfo.InvariantCulture, out int temp )
			? temp
			: UserSettings.AuthorizerPolicy_DocumentationRequestConfirmationLinkExpirationInHours_DefaultValue);

		// Uses the same comma-separated id format as the documentation peers, but reads the PAM
		// authorizers key.
		result.PamAuthorizerPeer = Eval(
			() => (source[UserSettings.PRIVILEGED_ACCESS_MANAGEMENT_AUTHORIZERS] ?? "")
			.Split( ',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries )
			.Select(x=> Convert.ToInt32(x, CultureInfo.InvariantCulture)).ToArray()
			);
		result.PamAutoApprovedPeer = Eval(
			() => (source[UserSettings.PRIVILEGED_ACCESS_MANAGEMENT_AUTO_APPROVED_USERS] ?? "")
				.Split( ',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries )
				.Select(x=> Convert.ToInt32(x, CultureInfo.InvariantCulture)).ToArray()
			);
		// Same parsing as the documentation hours above, with OneHour as the fallback.
		result.PamAvailableHours = Safe (() => Enum.TryParse(source[UserSettings.PRIVILEGED_ACCESS_MANAGEMENT_DEFAULT_TIME_TO_LIVE_HOURS], out TimeToLiveUi temp) ? temp : TimeToLiveUi.OneHour);
		result.PamSendAuthorizationRequestsForAuthorizers = Safe(() => Convert.ToBoolean(source[UserSettings.PAM_SEND_AUTHORIZATION_REQUESTS_FOR_AUTHORIZERS], CultureInfo.InvariantCulture));
		result.PamRequestConfirmationLinkExpiresInHours = Safe (() => int.TryParse (source[UserSettings.PAM_REQUEST_CONFIRMATION_LINK_EXPIRATION_IN_HOURS], CultureInfo.InvariantCulture, out int temp )
			? temp
			: UserSettings.AuthorizerPolicy_PAMRequestConfirmationLinkExpirationInHours_DefaultValue);

		// A missing key is read as "true", so authorizer settings count as enabled by default. The
		// other boolean keys here read as false when absent.
		result.EnableAuthorizerSettings = Safe (() => Convert.ToBoolean(source[UserSettings.DOCUMENTATION_ENABLE_AUTHORIZER_SETTINGS] ?? "true", CultureInfo.InvariantCulture));
		return result;
	}

	/// <summary>
	/// The generated fill copies the AuthorizerPolicyUi properties onto a target that
	/// ConstructUserSettings has already populated.
	/// </summary>
	private static partial void FillUserSettingsTypeCore ( AuthorizerPolicyUi source, [MappingTarget] UserSettings target );

	/// <summary>
	/// The order matters: ConstructUserSettings creates the instance and its keyed entries, and
	/// only then does the fill step run on it.
	/// </summary>
	public static UserSettings ToUserSettings( AuthorizerPolicyUi source)
	{
		if (source is null) return null;
		var target = ConstructUserSettings(source);
		FillUserSettingsTypeCore(source, target);
		return target;
	}

	/// <summary>
	/// Id arrays are joined with commas, so [3, 7] becomes "3,7", the format split apart on read.
	/// An empty array becomes an empty string.
	/// </summary>
	private static UserSettings ConstructUserSettings ( AuthorizerPolicyUi src)
	{ var target = new UserSettings { [ UserSettings.DOCUMENTATION_AUTHORIZER_PEER ] = string.Join( ',', src.DocAuthorizerPeer )
		, [ UserSettings.DOCUMENTATION_AUTHORIZER_AVAILABLE_HOURS ] = ( ( int )src.DocAvailableHours ).ToString( CultureInfo.InvariantCulture )
		, [ UserSettings.DOCUMENTATION_REQUEST_CONFIRMATION_LINK_EXPIRATION_IN_HOURS ] = src.DocRequestConfirmationLinkExpiresInHours.ToString( CultureInfo.InvariantCulture )
		};

		// The two override keys are written only when ExtendedEditingEnabled is set. Otherwise
		// they are absent from the returned settings.
		if(src.ExtendedEditingEnabled)
		{
			target[UserSettings.DOCUMENTATION_ENABLE_OVERRIDE_AUTHORIZER_PEER_FOR_ORG] = src.DocOverrideAuthorizerPeerEnabled.ToString(CultureInfo.InvariantCulture);
			target[UserSettings.DOCUMENTATION_ALLOW_TO_DISABLE_SENDING_AUTHORIZATION_MESSAGE] = src.DocAllowDisableAuthorizationMessageSending.ToString(CultureInfo.InvariantCulture);
		}


		target[UserSettings.PRIVILEGED_ACCESS_MANAGEMENT_AUTHORIZERS]= string.Join ( ',', src.PamAuthorizerPeer);
		target[UserSettings.PRIVILEGED_ACCESS_MANAGEMENT_AUTO_APPROVED_USERS]= string.Join ( ',', src.PamAutoApprovedPeer);
		// Stored as the enum's integer value, which Enum.TryParse on the read side accepts.
		target[UserSettings.PRIVILEGED_ACCESS_MANAGEMENT_DEFAULT_TIME_TO_LIVE_HOURS]= ((int)src.PamAvailableHours).ToString( CultureInfo.InvariantCulture );
		target[UserSettings.PAM_SEND_AUTHORIZATION_REQUESTS_FOR_AUTHORIZERS]= src.PamSendAuthorizationRequestsForAuthorizers.ToString( CultureInfo.InvariantCulture);
		target[UserSettings.PAM_REQUEST_CONFIRMATION_LINK_EXPIRATION_IN_HOURS]= src.PamRequestConfirmationLinkExpiresInHours.ToString( CultureInfo.InvariantCulture);

		// Written as "True" or "False". On read, only a missing key falls back to "true".
		target[UserSettings.DOCUMENTATION_ENABLE_AUTHORIZER_SETTINGS] = src.EnableAuthorizerSettings.ToString(CultureInfo.InvariantCulture);

		return target;
	}

	[MapperIgnoreTarget (nameof( UserSettings.Settings ))]
	private static partial AccessToAuthorizerSettingsUi
	ToAccessToAuthorizerSettingsUiCore( UserSettings source );

	/// <summary>
	/// Returns null for null input. Decodes only the two documentation booleans that
	/// ConstructUserSettings writes under ExtendedEditingEnabled, using the same Convert.ToBoolean
	/// rules as above.
	/// </summary>
	public static AccessToAuthorizerSettingsUi ToAccessToAuthorizerSettingsUi( UserSettings source )
	{
		if (source is null) return null;
		var result = ToAccessToAuthorizerSettingsUiCore( source );

		result.DocAllowToDisableSendingAuthorizationMes = Safe(()=> Convert.ToBoolean (source[ UserSettings.DOCUMENTATION_ALLOW_TO_DISABLE_SENDING_AUTHORIZATION_MESSAGE ], CultureInfo.InvariantCulture ));
		result.DocEnableOverrideAuthorizerPeer = Safe(()=> Convert.ToBoolean (source[ UserSettings.DOCUMENTATION_ENABLE_OVERRIDE_AUTHORIZER_PEER_FOR_ORG ], CultureInfo.InvariantCulture ));

		return result;
	}

	[MapperIgnoreTarget (nameof( UserSettings.Settings ))]
	private static partial DocAuthorizerSettingsUi
	ToDocAuthorizerSettingsUiCore( UserSettings source );

	/// <summary>
	/// Returns null for null input. Decodes the documentation peer list, the org-level
	/// auto-approved list and the disable-sending flag; the last two use keys different from those
	/// in AuthorizerPolicyUi.
	/// </summary>
	public static DocAuthorizerSettingsUi ToDocAuthorizerSettingsUi( UserSettings source )
	{
		if (source is null) return null;

		var result = ToDocAuthorizerSettingsUiCore( source );

		result.AuthorizerPeer = Eval(
			() => (source[UserSettings.DOCUMENTATION_AUTHORIZER_PEER] ?? "")
			.Split( ',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries )
			.Select(x=> Convert.ToInt32(x, CultureInfo.InvariantCulture)).ToArray()
			);
		// Reads the org-level auto-approved key, not the PAM auto-approved key used by
		// ToAuthorizerPolicyUi.
		result.AutoApprovedPeer = Eval(
			() => (source[UserSettings.PRIVILEGED_ACCESS_MANAGEMENT_ORG_AUTO_APPROVED_USERS] ?? "")
				.Split( ',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries )
				.Select(x=> Convert.ToInt32(x, CultureInfo.InvariantCulture)).ToArray()
			);
		result.DisableSendingAuthorizationMessage = Safe(() => Convert.ToBoolean(source[UserSettings.DOCUMENTATION_DISABLE_SENDING_AUTHORIZATION_MESSAGE], CultureInfo.InvariantCulture));
		return result;
	}

	private static partial void FillUserSettingsTypeCore ( DocAuthorizerSettingsUi source, [MappingTarget] UserSettings target );

	/// <summary>
	/// Same construct-then-fill order as the authorizer policy conversion.
	/// </summary>
	public static UserSettings ToUserSettings( DocAuthorizerSettingsUi source)
	{
		if (source is null) return null;
		var target = ConstructUserSettings(source);
		FillUserSettingsTypeCore(source, target);
		return target;
	}

	private static UserSettings ConstructUserSettings ( DocAuthorizerSettingsUi src) => new UserSettings { [ UserSettings.DOCUMENTATION_AUTHORIZER_PEER ] = string.Join( ',', src.AuthorizerPeer )
		, [ UserSettings.PRIVILEGED_ACCESS_MANAGEMENT_ORG_AUTO_APPROVED_USERS ] = string.Join( ',', src.AutoApprovedPeer )
		, [ UserSettings.DOCUMENTATION_DISABLE_SENDING_AUTHORIZATION_MESSAGE ] = src.DisableSendingAuthorizationMessage.ToString( CultureInfo.InvariantCulture )
		};

	[MapperIgnoreTarget (nameof( UserSettings.Settings ))]
	private static partial DocumentsPolicyUi
	ToDocumentsPolicyUiCore( UserSettings source );

	/// <summary>
	/// Returns null for null input. Defaults and parsing for each key are left to
	/// DocumentsPolicyHelper, and each call is wrapped in Safe.
	/// </summary>
	public static DocumentsPolicyUi ToDocumentsPolicyUi( UserSettings source )
	{
		if (source is null) return null;
		var result = ToDocumentsPolicyUiCore( source );

		// Policy для запрета работы с документами
		result.DocumentsEnabled = Safe (()=> DocumentsPolicyHelper.GetValueOrDefaultDocumentsEnabled( source[ UserSettings.DOCUMENTS_POLICY_DOCUMENTS_ENABLED ] ) );
		result.NewTeamNamePrefix = Safe(()=>DocumentsPolicyHelper.GetValueOrDefaultNewTeamNamePrefix( source[ UserSettings.DOCUMENTS_POLICY_NEW_TEAM_NAME_PREFIX ]));
		result.NewTeamChannelName = Safe(()=>DocumentsPolicyHelper.GetValueOrDefaultNewTeamChannelName( source[ UserSettings.DOCUMENTS_POLICY_NEW_TEAM_CHANNEL_NAME ]));
		result.NewTeamTypePermission =  Safe(() => DocumentsPolicyHelper.GetValueOrDefaultNewTeamTypePermission( source[ UserSettings.DOCUMENTS_POLICY_NEW_TEAM_TYPE_PERMISSION ]) );
		// Policy для работы с документами ServerAdmin
		result.NewTeamNamePrefixServerAdmin = Safe(()=>DocumentsPolicyHelper.GetValueOrDefaultNewTeamNamePrefixServerAdmin( source[ UserSettings.DOCUMENTS_POLICY_NEW_TEAM_NAME_PREFIX_SERVERADMIN ]));
		result.NewTeamChannelNameServerAdmin = Safe(()=>DocumentsPolicyHelper.GetValueOrDefaultNewTeamChannelNameServerAdmin( source[ UserSettings.DOCUMENTS_POLICY_NEW_TEAM_CHANNEL_NAME_SERVERADMIN ]));
		// The server-admin permission is parsed by the same helper method as the regular
		// permission, just applied to the server-admin key.
		result.NewTeamTypePermissionServerAdmin =  Safe(() => DocumentsPolicyHelper.GetValueOrDefaultNewTeamTypePermission( source[ UserSettings.DOCUMENTS_POLICY_NEW_TEAM_TYPE_PERMISSION_SERVERADMIN ]) );
		// Установить в настройках ExchangeOnline Microsoft 365 для новой команды значение: скрыть из всех списков адресов
		result.HideNewTeamFromAddressLists = Safe (()=> DocumentsPolicyHelper.GetValueOrDefaultHideNewTeamFromAddressLists( source[ UserSettings.DOCUMENTS_POLICY_HIDE_NEW_TEAM_FROM_ADDRESS_LISTS ]));

		return result;
	}

	private static partial void FillUserSettingsTypeCore ( DocumentsPolicyUi source, [MappingTarget] UserSettings target );

	/// <summary>
	/// Same construct-then-fill order as the other ToUserSettings overloads.
	/// </summary>
	public static
	UserSettings ToUserSettings( DocumentsPolicyUi source )
	{
		if (source is null) return null;
		var target = ConstructUserSettings(source);
		FillUserSettingsTypeCore(source, target);
		return target;
	}

	/// <summary>
	/// Permissions are stored as enum names through Enum.GetName, unlike the authorizer enums,
	/// which are stored as integers. Prefixes and channel names are stored as given, without
	/// trimming, and the booleans become "True" or "False".
	/// </summary>
	private static
	UserSettings ConstructUserSettings ( DocumentsPolicyUi src) => new UserSettings
		{
			// Policy для запрета работы с документами
			[ UserSettings.DOCUMENTS_POLICY_DOCUMENTS_ENABLED ] = src.DocumentsEnabled.ToString(),
			[ UserSettings.DOCUMENTS_POLICY_NEW_TEAM_NAME_PREFIX ] = src.NewTeamNamePrefix,
			[ UserSettings.DOCUMENTS_POLICY_NEW_TEAM_CHANNEL_NAME ] = src.NewTeamChannelName,
			[ UserSettings.DOCUMENTS_POLICY_NEW_TEAM_TYPE_PERMISSION ] = Enum.GetName<TeamTypePermissionUi>(src.NewTeamTypePermission),
			// Policy для работы с документами ServerAdmin
			[ UserSettings.DOCUMENTS_POLICY_NEW_TEAM_NAME_PREFIX_SERVERADMIN ] = src.NewTeamNamePrefixServerAdmin,
			[ UserSettings.DOCUMENTS_POLICY_NEW_TEAM_CHANNEL_NAME_SERVERADMIN ] = src.NewTeamChannelNameServerAdmin,
			[ UserSettings.DOCUMENTS_POLICY_NEW_TEAM_TYPE_PERMISSION_SERVERADMIN ] = Enum.GetName<TeamTypePermissionUi>(src.NewTeamTypePermissionServerAdmin),

			// Установить в настройках ExchangeOnline Microsoft 365 для новой команды значение: скрыть из всех списков адресов
			[ UserSettings.DOCUMENTS_POLICY_HIDE_NEW_TEAM_FROM_ADDRESS_LISTS ] = src.HideNewTeamFromAddressLists.ToString(),
		};
}
