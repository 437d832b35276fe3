/*
 * Converts remote desktop settings between the string-keyed UserSettings store and two UI DTOs
 * (session defaults and profile disks), plus a pair of collection-setting mappings. Each direction
 * calls a Mapperly-generated Core or Fill method for the ordinary properties and then handles the
 * RDS values by hand, since those live in UserSettings under string keys rather than as
 * properties. Reading parses each keyed string through Safe with a fallback. Writing builds a
 * UserSettings from those same keys and then lets the generated Fill method copy the plain
 * properties onto it. The key names used when reading and writing must stay identical for a round
 * trip to work.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV.Rds;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.RemoteDesktopServices;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
	#region ToSettingsRdsDefaults
	/// <summary>
	/// Mapperly generates this body and skips every source member listed, so only properties shared
	/// by name with SettingsRdsDefaults are copied; the RDS fields are filled afterwards in
	/// ToSettingsRdsDefaults.
	/// </summary>
	[MapperIgnoreSource(nameof(UserSettings.SettingsId))]
	[MapperIgnoreSource(nameof(UserSettings.Item))]
	[MapperIgnoreSource(nameof(UserSettings.UserId))]
	[MapperIgnoreSource(nameof(UserSettings.ReferenceId))]
	[MapperIgnoreSource(nameof(UserSettings.LocationId))]
	[MapperIgnoreSource(nameof(UserSettings.ResellerId))]
	[MapperIgnoreSource(nameof(UserSettings.ActorId))]
	[MapperIgnoreSource(nameof(UserSettings.EffectiveActorId))]
	[MapperIgnoreSource(nameof(UserSettings.CreatedDate))]
	[MapperIgnoreSource(nameof(UserSettings.ModifiedDate))]
	[MapperIgnoreSource(nameof(UserSettings.MarkedToDelete))]
	[MapperIgnoreSource(nameof(UserSettings.Status))]
	[MapperIgnoreSource(nameof(UserSettings.EnableColumnLock))]
	[MapperIgnoreSource(nameof(UserSettings.Unlimited))]
	[MapperIgnoreSource(nameof(UserSettings.UseSummaryCache))]
	[MapperIgnoreSource(nameof(UserSettings.HasUnusedSummaryCache))]
	[MapperIgnoreSource(nameof(UserSettings.EndUpdate))]
	[MapperIgnoreSource(nameof(UserSettings.Language))]
	[MapperIgnoreSource(nameof(UserSettings.GroupName))]
	private static partial SettingsRdsDefaults? ToSettingsRdsDefaultsCore(UserSettings? source);

	/// <summary>
	/// A null source gives null; otherwise the generated copy is followed by one keyed read per RDS
	/// field, each wrapped in Safe and given its own fallback value.
	/// </summary>
	public static SettingsRdsDefaults? ToSettingsRdsDefaults(UserSettings? source)
	{
		if (source == null)
		{
			return null;
		}
		var target = ToSettingsRdsDefaultsCore(source);
		// Session limits are stored as the enum's integer value (see the (int?) casts in
		// ToUserSettings), so ParseEnum here has to accept numeric text.
		target.DisconnectedSessionLimit = Safe(() => ParseEnum<SessionLimit>(source["DisconnectedSessionLimit"], default));
		target.ActiveSessionLimit = Safe(() => ParseEnum<SessionLimit>(source["ActiveSessionLimit"], default));
		target.IdleSessionLimit = Safe(() => ParseEnum<SessionLimit>(source["IdleSessionLimit"], default));
		target.BrokenConnectionAction = Safe(() => ParseEnum<BrokenConnectionActionValuesUi>(source["BrokenConnectionAction"], default));
		target.AutomaticReconnectionEnabled = Safe(() => ToBoolean(source["AutomaticReconnectionEnabled"]));
		target.TemporaryFoldersDeletedOnExit = Safe(() => ToBoolean(source["TemporaryFoldersDeletedOnExit"]));
		target.TemporaryFoldersPerSession = Safe(() => ToBoolean(source["TemporaryFoldersPerSession"]));
		// The stored key "ClientDeviceRedirectionOptions" differs from the DTO property name. A
		// null or empty value gives no options, and ?? default turns that into the enum's zero
		// value.
		target.RedirectionOptions = Safe(() => GetRedirectionOptions(source["ClientDeviceRedirectionOptions"]) ?? default);
		target.ClientPrinterRedirected = Safe(() => ToBoolean(source["ClientPrinterRedirected"]));
		target.ClientPrinterAsDefault = Safe(() => ToBoolean(source["ClientPrinterAsDefault"]));
		target.EasyPrintDriverEnabled = Safe(() => ToBoolean(source["RDEasyPrintDriverEnabled"]));
		// When the key is absent the literal "1" is parsed, so a missing monitor count reads back
		// as 1; invariant culture keeps the digits independent of the server locale.
		target.MaxRedirectedMonitors = Safe(() => int.Parse(source["MaxRedirectedMonitors"] ?? "1", CultureInfo.InvariantCulture));
		// The key spells "NLA" in capitals while the property is AuthenticateUsingNla; the writer
		// uses the same capitalised key.
		target.AuthenticateUsingNla = Safe(() => ToBoolean(source["AuthenticateUsingNLA"]));
		// Unlike the session limits, these two enums have explicit fallbacks (Rdp and
		// ClientCompatible) instead of the enum default.
		target.SecurityLayer = Safe(() => ParseEnum<SecurityLayerValuesUi>(source["SecurityLayer"], SecurityLayerValuesUi.Rdp));
		target.EncryptionLevel = Safe(() => ParseEnum<EncryptionLevelUi>(source["EncryptionLevel"], EncryptionLevelUi.ClientCompatible));
		return target;
	}

	/// <summary>
	/// Generated copy in the opposite direction; the listed targets are skipped so identity, audit
	/// and status members of the UserSettings being built are left as they are.
	/// </summary>
	[MapperIgnoreTarget(nameof(UserSettings.SettingsId))]
	[MapperIgnoreTarget(nameof(UserSettings.Item))]
	[MapperIgnoreTarget(nameof(UserSettings.SecondaryIndexes))]
	[MapperIgnoreTarget(nameof(UserSettings.Properties))]
	[MapperIgnoreTarget(nameof(UserSettings.UserId))]
	[MapperIgnoreTarget(nameof(UserSettings.LocationId))]
	[MapperIgnoreTarget(nameof(UserSettings.ResellerId))]
	[MapperIgnoreTarget(nameof(UserSettings.ActorId))]
	[MapperIgnoreTarget(nameof(UserSettings.EffectiveActorId))]
	[MapperIgnoreTarget(nameof(UserSettings.CreatedDate))]
	[MapperIgnoreTarget(nameof(UserSettings.ModifiedDate))]
	[MapperIgnoreTarget(nameof(UserSettings.MarkedToDelete))]
	[MapperIgnoreTarget(nameof(UserSettings.Status))]
	[MapperIgnoreTarget(nameof(UserSettings.EnableColumnLock))]
	[MapperIgnoreTarget(nameof(UserSettings.EffectiveProductId))]
	[MapperIgnoreTarget(nameof(UserSettings.Unlimited))]
	[MapperIgnoreTarget(nameof(UserSettings.UseSummaryCache))]
	[MapperIgnoreTarget(nameof(UserSettings.HasUnusedSummaryCache))]
	[MapperIgnoreTarget(nameof(UserSettings.EndUpdate))]
	[MapperIgnoreTarget(nameof(UserSettings.Language))]
	[MapperIgnoreTarget(nameof(UserSettings.GroupName))]
	[MapperIgnoreTarget(nameof(UserSettings.ErrorMessage))]
	[MapperIgnoreTarget(nameof(UserSettings.ErrorCodes))]
	[MapperIgnoreTarget(nameof(UserSettings.EventId))]
	private static partial void FillUserSettingsTypeCore(SettingsRdsDefaults? source, UserSettings target);

	/// <summary>
	/// Keyed values are written first, then FillUserSettingsTypeCore copies the plain properties
	/// onto the same instance. Several flags are stored only when the options they depend on are
	/// also set.
	/// </summary>
	public static UserSettings? ToUserSettings(SettingsRdsDefaults? source)
	{
		UserSettings Construct(SettingsRdsDefaults src)
		{
			// Booleans format as "True"/"False", and session limits as integers. A flag stored
			// through an is-pattern is true only when every listed condition holds. For example,
			// AutomaticReconnectionEnabled true with BrokenConnectionAction other than Ignore is
			// stored as "False", and ClientPrinterAsDefault is stored as "True" only if
			// reconnection and printer redirection are also on. Redirection options are joined
			// with commas to match the split in GetRedirectionOptions.
			return new UserSettings
			{
				["DisconnectedSessionLimit"] = $"{(int?)src?.DisconnectedSessionLimit}",
				["ActiveSessionLimit"] = $"{(int?)src?.ActiveSessionLimit}",
				["IdleSessionLimit"] = $"{(int?)src?.IdleSessionLimit}",
				["BrokenConnectionAction"] = $"{src?.BrokenConnectionAction}",
				["AutomaticReconnectionEnabled"] = $"{src is { BrokenConnectionAction: BrokenConnectionActionValuesUi.Ignore, AutomaticReconnectionEnabled: true }}",
				["TemporaryFoldersDeletedOnExit"] = $"{src?.TemporaryFoldersDeletedOnExit}",
				["TemporaryFoldersPerSession"] = $"{src?.TemporaryFoldersPerSession}",
				["ClientDeviceRedirectionOptions"] = string.Join("," , GetStringsFromEnum(src.RedirectionOptions, x => x.ToString())),
				["ClientPrinterRedirected"] = $"{src?.ClientPrinterRedirected}",
				["ClientPrinterAsDefault"] = $"{src is { ClientPrinterAsDefault: true, AutomaticReconnectionEnabled: true, ClientPrinterRedirected: true }}",
				["RDEasyPrintDriverEnabled"] = $"{src is { EasyPrintDriverEnabled: true, AutomaticReconnectionEnabled: true, ClientPrinterRedirected: true }}",
				["MaxRedirectedMonitors"] = $"{src?.MaxRedirectedMonitors}",
				["AuthenticateUsingNLA"] = $"{src?.AuthenticateUsingNla}",
				["SecurityLayer"] = $"{src?.SecurityLayer}",
				["EncryptionLevel"] = $"{src?.EncryptionLevel}"
			};
		}

		if (source == null)
		{
			return null;
		}
		var target = Construct(source);
		// Must run after Construct, because it fills the instance that Construct created rather
		// than making a new one.
		FillUserSettingsTypeCore(source, target);
		return target;
	}
	#endregion

	#region ToSettingsRdsProfileDisks
	/// <summary>
	/// Besides the plain fields, this rebuilds the exclude and include lists and derives StoreSetup
	/// from which include keys are non-empty.
	/// </summary>
	public static SettingsRdsProfileDisks? ToSettingsRdsProfileDisks(UserSettings? source)
	{
		if (source == null)
		{
			return null;
		}
		var target = ToSettingsRdsProfileDisksCore(source);
		// A missing ProfileDisksMaxSize is parsed from "1", giving 1.
		target.MaximumSize = Safe(() => int.Parse(source["ProfileDisksMaxSize"] ?? "1", CultureInfo.InvariantCulture));
		target.EnableProfileDisks = Safe(() => ToBoolean(source["EnableProfileDisks"]));
		// IncludeFolderPath holds both predefined keys and real folder paths. This line keeps only
		// the predefined keys, while ParseDiskItems below keeps only the paths.
		target.PredefinedSelection = Safe(() => GetPredefined(source["IncludeFolderPath"]) ?? default);

		// The list is cleared first so entries from the generated copy are not duplicated. File
		// items are then combined with folder items from the two separate keys.
		target.ExcludeItems.Clear();
		foreach (var value in ParseDiskItems(source["ExcludeFilePath"], ProfileDiskTypeUi.File)
			         .Union(ParseDiskItems(source["ExcludeFolderPath"], ProfileDiskTypeUi.Folder)))
		{
			target.ExcludeItems.Add(value);
		}

		target.IncludeItems.Clear();
		foreach (var value in ParseDiskItems(source["IncludeFilePath"], ProfileDiskTypeUi.File)
			         .Union(ParseDiskItems(source["IncludeFolderPath"], ProfileDiskTypeUi.Folder)))
		{
			target.IncludeItems.Add(value);
		}

		// Both include strings empty means StoreAll; any include content means StoreFolders. A
		// StoreFolders save with no items and no predefined keys writes empty strings, so it reads
		// back as StoreAll.
		target.StoreSetup = Safe(() => string.IsNullOrEmpty(source["IncludeFilePath"]) 
		                               && string.IsNullOrEmpty(source["IncludeFolderPath"])
			? ProfileDiskStoreSetupUi.StoreAll
			: ProfileDiskStoreSetupUi.StoreFolders);
		return target;
	}

	/// <summary>
	/// Empty input selects every PredefinedProfileDiskItems flag by ORing all enum values.
	/// Otherwise each '|' segment that matches a key case-insensitively is looked up in
	/// PredefinedProfileDiskItemsByKey, and the matches are ORed together.
	/// </summary>
	private static PredefinedProfileDiskItems? GetPredefined(string? value)
	{
		return string.IsNullOrEmpty(value)
			? Enum.GetValues(typeof(PredefinedProfileDiskItems)).Cast<PredefinedProfileDiskItems>()
				.Aggregate((x, y) => x | y)
			: value
				.Split('|')
				.Where(Predefined)
				.Select(x => PredefinedProfileDiskItemsByKey[x.ToLower(CultureInfo.InvariantCulture)])
				.Aggregate((x, y) => x | y);
	}

	/// <summary>
	/// Null or empty gives null. Otherwise each comma-separated name is parsed and the results are
	/// ORed into one flags value, so "A,B" yields A | B.
	/// </summary>
	private static ClientDeviceRedirectionOptionValuesUi? GetRedirectionOptions(string? value)
	{
		return string.IsNullOrEmpty(value)
			? null
			: value
				.Split(',')
				.Select(x => ParseEnum<ClientDeviceRedirectionOptionValuesUi>(x))
				.Aggregate((x, y) => x | y);
	}

	/// <summary>
	/// Splits on '|' and turns every segment that is not a predefined key into an item of the given
	/// type. Null or empty input gives an empty array.
	/// </summary>
	private static ProfileDiskItemUi[] ParseDiskItems(string? value, ProfileDiskTypeUi type)
	{
		return string.IsNullOrEmpty(value)
			? Array.Empty<ProfileDiskItemUi>()
			: value
				.Split('|')
				.Where(x => !Predefined(x))
				.Select(x => new ProfileDiskItemUi { Path = x, Type = type })
				.ToArray();
	}

	/// <summary>
	/// Lowercases with the invariant culture so the lookup matches the lowercased keys used in
	/// GetPredefined.
	/// </summary>
	private static bool Predefined(string value)
	{
		return PredefinedProfileDiskItemsByKey.ContainsKey(value.ToLowerInvariant());
	}

	/// <summary>
	/// Returns the paths of items of one type. An empty collection short-circuits to an empty
	/// array; otherwise the type filter can still yield none.
	/// </summary>
	private static string[] DiskItemsToString(ICollection<ProfileDiskItemUi> items, ProfileDiskTypeUi type)
	{
		return items.Count <= 0 
			? Array.Empty<string>() 
			: items.Where(x => x.Type == type)
				.Select(x => x.Path)
				.ToArray();
	}

	/// <summary>
	/// Generated copy for profile disks; ExcludeItems, IncludeItems, MaximumSize and the other
	/// keyed fields are overwritten afterwards in ToSettingsRdsProfileDisks.
	/// </summary>
	[MapperIgnoreSource(nameof(UserSettings.SettingsId))]
	[MapperIgnoreSource(nameof(UserSettings.Item))]
	[MapperIgnoreSource(nameof(UserSettings.UserId))]
	[MapperIgnoreSource(nameof(UserSettings.ReferenceId))]
	[MapperIgnoreSource(nameof(UserSettings.DataId))]
	[MapperIgnoreSource(nameof(UserSettings.LocationId))]
	[MapperIgnoreSource(nameof(UserSettings.ResellerId))]
	[MapperIgnoreSource(nameof(UserSettings.ActorId))]
	[MapperIgnoreSource(nameof(UserSettings.EffectiveActorId))]
	[MapperIgnoreSource(nameof(UserSettings.CreatedDate))]
	[MapperIgnoreSource(nameof(UserSettings.ModifiedDate))]
	[MapperIgnoreSource(nameof(UserSettings.MarkedToDelete))]
	[MapperIgnoreSource(nameof(UserSettings.Status))]
	[MapperIgnoreSource(nameof(UserSettings.EnableColumnLock))]
	[MapperIgnoreSource(nameof(UserSettings.Unlimited))]
	[MapperIgnoreSource(nameof(UserSettings.UseSummaryCache))]
	[MapperIgnoreSource(nameof(UserSettings.HasUnusedSummaryCache))]
	[MapperIgnoreSource(nameof(UserSettings.EndUpdate))]
	[MapperIgnoreSource(nameof(UserSettings.Language))]
	[MapperIgnoreSource(nameof(UserSettings.GroupName))]
	private static partial SettingsRdsProfileDisks? ToSettingsRdsProfileDisksCore(UserSettings? source);

	/// <summary>
	/// Generated fill for profile disks, skipping the same UserSettings members as the defaults
	/// version.
	/// </summary>
	[MapperIgnoreTarget(nameof(UserSettings.SettingsId))]
	[MapperIgnoreTarget(nameof(UserSettings.Item))]
	[MapperIgnoreTarget(nameof(UserSettings.SecondaryIndexes))]
	[MapperIgnoreTarget(nameof(UserSettings.Properties))]
	[MapperIgnoreTarget(nameof(UserSettings.UserId))]
	[MapperIgnoreTarget(nameof(UserSettings.LocationId))]
	[MapperIgnoreTarget(nameof(UserSettings.ResellerId))]
	[MapperIgnoreTarget(nameof(UserSettings.ActorId))]
	[MapperIgnoreTarget(nameof(UserSettings.EffectiveActorId))]
	[MapperIgnoreTarget(nameof(UserSettings.CreatedDate))]
	[MapperIgnoreTarget(nameof(UserSettings.ModifiedDate))]
	[MapperIgnoreTarget(nameof(UserSettings.MarkedToDelete))]
	[MapperIgnoreTarget(nameof(UserSettings.Status))]
	[MapperIgnoreTarget(nameof(UserSettings.EnableColumnLock))]
	[MapperIgnoreTarget(nameof(UserSettings.EffectiveProductId))]
	[MapperIgnoreTarget(nameof(UserSettings.Unlimited))]
	[MapperIgnoreTarget(nameof(UserSettings.UseSummaryCache))]
	[MapperIgnoreTarget(nameof(UserSettings.HasUnusedSummaryCache))]
	[MapperIgnoreTarget(nameof(UserSettings.EndUpdate))]
	[MapperIgnoreTarget(nameof(UserSettings.Language))]
	[MapperIgnoreTarget(nameof(UserSettings.GroupName))]
	[MapperIgnoreTarget(nameof(UserSettings.ErrorMessage))]
	[MapperIgnoreTarget(nameof(UserSettings.ErrorCodes))]
	[MapperIgnoreTarget(nameof(UserSettings.EventId))]
	private static partial void FillUserSettingsTypeCore(SettingsRdsProfileDisks? source, UserSettings target);

	/// <summary>
	/// Exclude paths are written only for StoreAll and include paths only for StoreFolders; the
	/// other pair is stored as empty strings. IncludeFolderPath joins folder paths with the keys
	/// from GetKeyByValue for each selected predefined flag, so reading it back separates them
	/// again through Predefined.
	/// </summary>
	public static UserSettings? ToUserSettings(SettingsRdsProfileDisks? source)
	{
		UserSettings Construct(SettingsRdsProfileDisks src)
		{
			return new UserSettings
			{
				["ProfileDisksMaxSize"] = $"{src?.MaximumSize}",
				["EnableProfileDisks"] = $"{src?.EnableProfileDisks}",
				["ExcludeFilePath"] = src?.StoreSetup == ProfileDiskStoreSetupUi.StoreAll ? string.Join("|", DiskItemsToString(src.ExcludeItems, ProfileDiskTypeUi.File)) : string.Empty,
				["ExcludeFolderPath"] = src?.StoreSetup == ProfileDiskStoreSetupUi.StoreAll ? string.Join("|", DiskItemsToString(src.ExcludeItems, ProfileDiskTypeUi.Folder)) : string.Empty,
				["IncludeFilePath"] = src?.StoreSetup == ProfileDiskStoreSetupUi.StoreFolders ? string.Join("|", DiskItemsToString(src.IncludeItems, ProfileDiskTypeUi.File)) : string.Empty,
				["IncludeFolderPath"] = src?.StoreSetup == ProfileDiskStoreSetupUi.StoreFolders 
					? string.Join("|", DiskItemsToString(src.IncludeItems, ProfileDiskTypeUi.Folder)
						.Union(GetStringsFromEnum(src.PredefinedSelection, GetKeyByValue)))
					: string.Empty
			};
		}

		if (source == null)
		{
			return null;
		}
		// Construct runs before the generated fill, the same order as the defaults mapping.
		var target = Construct(source);
		FillUserSettingsTypeCore(source, target);
		return target;
	}
	#endregion

	#region Organizations
	/// <summary>
	/// Generated mapping that carries RdpCollectionSetting.DefaultValue into the UI's Value
	/// property; other members map by name.
	/// </summary>
	[MapProperty(nameof(RdpCollectionSetting.DefaultValue), nameof(RdsCollectionCustomSettingUi.Value))]
	public static partial RdsCollectionCustomSettingUi? ToRdsCollectionCustomSettingUi(RdpCollectionSetting? source);
	
	/// <summary>
	/// Reverse of the mapping above, writing Value back into DefaultValue.
	/// </summary>
	[MapProperty(nameof(RdsCollectionCustomSettingUi.Value), nameof(RdpCollectionSetting.DefaultValue))]
	public static partial RdpCollectionSetting? ToRdpCollectionSetting(RdsCollectionCustomSettingUi? source);
	#endregion
}
