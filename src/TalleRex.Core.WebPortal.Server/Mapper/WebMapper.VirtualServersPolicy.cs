/*
 * Converts a user's virtual private server policy settings, held in a key-indexed UserSettings
 * collection, into UI and model objects, and maps the model back again. Mapperly generates the
 * bodies of the partial methods from their attributes. Each generated Core method copies the
 * members whose names match. Each public wrapper calls its Core method first and then sets the
 * policy fields that exist only as string entries under VPS_POLICY_* keys. Each of those fields is
 * read inside its own Safe call, and list-valued entries are parsed through ConfigFile into
 * LibraryItem arrays before being converted to LibraryItemUi. The MustProvision* flags and the
 * collection members of UserSettings are left out of the generated mappings in the directions set
 * on each method.
 */
using System.Linq;
using Riok.Mapperly.Abstractions;
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    using System;
    using System.Collections.Generic;
    using TalleRex.EnterpriseServer.Base.Users;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies;
    using TalleRex.Providers.Base.Virtualization.Config;

    public static partial class WebMapper
    {
        /// <summary>
        /// The ignored sources are the collection and lookup members of UserSettings, so Mapperly
        /// does not treat them as policy values to copy. The MustProvision* targets are excluded,
        /// so the generated code leaves those flags at whatever the VirtualPrivateServersPolicyUi
        /// constructor gives them.
        /// </summary>
        [MapperIgnoreSource(nameof(UserSettings.Count))]
        [MapperIgnoreSource(nameof(UserSettings.Initialize))]
        [MapperIgnoreSource(nameof(UserSettings.IsLoaded))]
        [MapperIgnoreSource(nameof(UserSettings.IsReadOnly))]
        [MapperIgnoreSource(nameof(UserSettings.Item))]
        [MapperIgnoreSource(nameof(UserSettings.Keys))]
        [MapperIgnoreSource(nameof(UserSettings.Values))]
        [MapperIgnoreSource(nameof(UserSettings.Contains))]
        [MapperIgnoreSource(nameof(UserSettings.CopyTo))]
        [MapperIgnoreSource(nameof(UserSettings.GetEnumerator))]
        [MapperIgnoreSource(nameof(UserSettings.GetString))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyUi.MustProvisionOnHostname))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyUi.MustProvisionOnHost))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyUi.MustProvisionOnPool))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyUi.MustProvisionOnCloud))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyUi.MustProvisionNetworkAdapters))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyUi.MustProvisionVolumes))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyUi.MustProvisionCpu))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyUi.MustProvisionOsTemplates))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyUi.MustProvisionDvdLibrary))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyUi.MustProvisionScvmmDvdLibrary))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyUi.MustProvisionVirtualDiskType))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyUi.MustProvisionHostnamePattern))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyUi.MustProvisionStopAction))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyUi.MustProvisionStartAction))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyUi.MustProvisionStartupDelay))]
        private static partial VirtualPrivateServersPolicyUi ToVirtualPrivateServersPolicyUiCore(UserSettings source);

        /// <summary>
        /// Builds the UI view of the policy in two stages. The generated Core mapping fills the
        /// name-matched members, and the lines below then set each setting that is stored under a
        /// string key. Unlike ToVirtualPrivateServersPolicyModel, it does not fill the DVD library
        /// fields.
        /// </summary>
        public static VirtualPrivateServersPolicyUi ToVirtualPrivateServersPolicyUi(UserSettings source)
        {
            // A null source returns null before the generated mapping is called. For example,
            // ToVirtualPrivateServersPolicyUi(null) yields null and does no work.
            if (source is null) return null;
            // This must run before the assignments below, so that the keyed values overwrite
            // anything the generated mapping set on the same properties.
            var target = ToVirtualPrivateServersPolicyUiCore(source);
            // The administrator password entry is a single stored string. It is parsed into a
            // password policy with the three flag arguments shown, then converted to the extended
            // UI form.
            target.PasswordPolicy = Safe(() => ToPasswordPolicyExtendedUi(UserPasswordPolicyHelper.ParseUserPasswordPolicy(source[UserSettings.VPS_POLICY_ADMINISTRATOR_PASSWORD], false, false, true)));
            // Each value is wrapped in its own Safe call, so every property is resolved separately
            // from its own key. How a missing or malformed entry is treated is decided by Safe and
            // the helper it wraps.
            target.CpuLimit = Safe(() => source[UserSettings.VPS_POLICY_CPU_LIMIT]);
            target.CpuReserve = Safe(() => source[UserSettings.VPS_POLICY_CPU_RESERVE]);
            target.CpuWeight = Safe(() => source[UserSettings.VPS_POLICY_CPU_WEIGHT]);
            target.OsTemplatesPath = Safe(() => source[UserSettings.VPS_POLICY_OS_TEMPLATES_PATH]);
            // The OS templates entry is parsed by ConfigFile into LibraryItems. ToArray then
            // converts each item through ToLibraryItemUi.
            target.OsTemplates = Safe(() => ToArray<LibraryItem, LibraryItemUi>(new ConfigFile(source[UserSettings.VPS_POLICY_OS_TEMPLATES]).LibraryItems, x => ToLibraryItemUi(x)));
            // The disk type is stored as text and is converted by ConvertStringToVirtualDiskType,
            // not by the generated mapping.
            target.VirtualDiskType = Safe(() => ConvertStringToVirtualDiskType(source[UserSettings.VPS_POLICY_VIRTUAL_DISK_TYPE]));
            target.HostnamePattern = Safe(() => source[UserSettings.VPS_POLICY_HOSTNAME_PATTERN]);
            // The start and stop actions are stored as text and are parsed into the StartAction
            // and StopAction enums by name of type.
            target.StartAction = Safe(() => ParseEnum<StartAction>(source[UserSettings.VPS_POLICY_START_ACTION]));
            // The startup delay is stored as text and is converted to a number by ParseInt.
            target.StartupDelay = Safe(() => ParseInt(source[UserSettings.VPS_POLICY_STARTUP_DELAY]));
            target.StopAction = Safe(() => ParseEnum<StopAction>(source[UserSettings.VPS_POLICY_STOP_ACTION]));
            return target;
        }

        /// <summary>
        /// The target flags listed here are left out of the generated mapping, so the model keeps
        /// the defaults its constructor gives them.
        /// </summary>
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyModel.MustProvisionOnHostname))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyModel.MustProvisionOnHost))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyModel.MustProvisionOnPool))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyModel.MustProvisionOnCloud))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyModel.MustProvisionNetworkAdapters))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyModel.MustProvisionVolumes))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyModel.MustProvisionCpu))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyModel.MustProvisionOsTemplates))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyModel.MustProvisionDvdLibrary))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyModel.MustProvisionScvmmDvdLibrary))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyModel.MustProvisionVirtualDiskType))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyModel.MustProvisionHostnamePattern))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyModel.MustProvisionStopAction))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyModel.MustProvisionStartAction))]
        [MapperIgnoreTarget(nameof(VirtualPrivateServersPolicyModel.MustProvisionStartupDelay))]
        private static partial VirtualPrivateServersPolicyModel ToVirtualPrivateServersPolicyModelCore(UserSettings source);

        /// <summary>
        /// Does the same as ToVirtualPrivateServersPolicyUi, but targets the model type. It also
        /// reads the DVD library list, its path and the SCVMM DVD library list.
        /// </summary>
        public static VirtualPrivateServersPolicyModel ToVirtualPrivateServersPolicyModel(UserSettings source)
        {
            // A null source gives a null model, and the generated mapping is never invoked.
            if (source is null) return null;
            var target = ToVirtualPrivateServersPolicyModelCore(source);
            target.PasswordPolicy = Safe(() => ToPasswordPolicyExtendedUi(UserPasswordPolicyHelper.ParseUserPasswordPolicy(source[UserSettings.VPS_POLICY_ADMINISTRATOR_PASSWORD], false, false, true)));
            target.CpuLimit = Safe(() => source[UserSettings.VPS_POLICY_CPU_LIMIT]);
            target.CpuReserve = Safe(() => source[UserSettings.VPS_POLICY_CPU_RESERVE]);
            target.CpuWeight = Safe(() => source[UserSettings.VPS_POLICY_CPU_WEIGHT]);
            target.OsTemplatesPath = Safe(() => source[UserSettings.VPS_POLICY_OS_TEMPLATES_PATH]);
            target.OsTemplates = Safe(() => ToArray<LibraryItem, LibraryItemUi>(new ConfigFile(source[UserSettings.VPS_POLICY_OS_TEMPLATES]).LibraryItems, x => ToLibraryItemUi(x)));
            target.VirtualDiskType = Safe(() => ConvertStringToVirtualDiskType(source[UserSettings.VPS_POLICY_VIRTUAL_DISK_TYPE]));
            target.HostnamePattern = Safe(() => source[UserSettings.VPS_POLICY_HOSTNAME_PATTERN]);
            target.StartAction = Safe(() => ParseEnum<StartAction>(source[UserSettings.VPS_POLICY_START_ACTION]));
            target.StartupDelay = Safe(() => ParseInt(source[UserSettings.VPS_POLICY_STARTUP_DELAY]));
            target.StopAction = Safe(() => ParseEnum<StopAction>(source[UserSettings.VPS_POLICY_STOP_ACTION]));
            // The DVD library and the SCVMM DVD library are each parsed from their own key through
            // ConfigFile into LibraryItemUi arrays, in the same way as the OS templates.
            target.DvdLibrary = Safe(() => ToArray<LibraryItem, LibraryItemUi>(new ConfigFile(source[UserSettings.VPS_POLICY_DVD_LIBRARY]).LibraryItems, x => ToLibraryItemUi(x)));
            target.DvdLibraryPath = Safe(() => source[UserSettings.VPS_POLICY_DVD_LIBRARY_PATH]);
            target.ScvmmDvdLibrary = Safe(() => ToArray<LibraryItem, LibraryItemUi>(new ConfigFile(source[UserSettings.VPS_POLICY_SCVMM_DVD_LIBRARY]).LibraryItems, x => ToLibraryItemUi(x)));
            return target;
        }

        /// <summary>
        /// Source and OverrideEnabled are excluded here and are not set by the wrapper either. They
        /// therefore keep their constructor defaults in the returned object.
        /// </summary>
        [MapperIgnoreTarget(nameof(ScvmmDvdLibraryPolicyUi.Source))]
        [MapperIgnoreTarget(nameof(ScvmmDvdLibraryPolicyUi.OverrideEnabled))]
        [MapperIgnoreTarget(nameof(ScvmmDvdLibraryPolicyUi.MustProvisionScvmmDvdLibrary))]
        private static partial ScvmmDvdLibraryPolicyUi ToScvmmDvdLibraryPolicyUiCore(UserSettings source);

        /// <summary>
        /// Returns null for a null source. Otherwise it calls the generated mapping and then fills
        /// only the SCVMM DVD library list from its keyed entry.
        /// </summary>
        public static ScvmmDvdLibraryPolicyUi ToScvmmDvdLibraryPolicyUi(UserSettings source)
        {
            if (source is null) return null;
            var target = ToScvmmDvdLibraryPolicyUiCore(source);
            target.ScvmmDvdLibrary = Safe(() => ToArray<LibraryItem, LibraryItemUi>(new ConfigFile(source[UserSettings.VPS_POLICY_SCVMM_DVD_LIBRARY]).LibraryItems, x => ToLibraryItemUi(x)));
            return target;
        }

        /// <summary>
        /// The DVD library path is excluded from the generated mapping, but the wrapper sets it
        /// from its keyed entry. MustProvision* flags, Source and OverrideEnabled stay at their
        /// defaults.
        /// </summary>
        [MapperIgnoreTarget(nameof(DvdLibraryPolicyUi.Source))]
        [MapperIgnoreTarget(nameof(DvdLibraryPolicyUi.OverrideEnabled))]
        [MapperIgnoreTarget(nameof(DvdLibraryPolicyUi.MustProvisionDvdLibrary))]
        [MapperIgnoreTarget(nameof(DvdLibraryPolicyUi.MustProvisionDvdLibraryPath))]
        private static partial DvdLibraryPolicyUi ToDvdLibraryPolicyUiCore(UserSettings source);

        /// <summary>
        /// Returns null for a null source. Otherwise it maps the name-matched members and then sets
        /// the DVD library path and the parsed DVD library list.
        /// </summary>
        public static DvdLibraryPolicyUi ToDvdLibraryPolicyUi(UserSettings source)
        {
            if (source is null) return null;
            var target = ToDvdLibraryPolicyUiCore(source);
            // The path is set before the list, but each value comes from a separate key, so their
            // order does not matter.
            target.DvdLibraryPath = Safe(() => source[UserSettings.VPS_POLICY_DVD_LIBRARY_PATH]);
            target.DvdLibrary = Safe(() => ToArray<LibraryItem, LibraryItemUi>(new ConfigFile(source[UserSettings.VPS_POLICY_DVD_LIBRARY]).LibraryItems, x => ToLibraryItemUi(x)));
            return target;
        }

        /// <summary>
        /// Creates a new model from the UI object. The MustProvision* flags, including the path
        /// flags, are not copied, so the new model holds its own defaults for them.
        /// </summary>
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyUi.MustProvisionOnHostname))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyUi.MustProvisionOnHost))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyUi.MustProvisionOnPool))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyUi.MustProvisionOnCloud))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyUi.MustProvisionNetworkAdapters))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyUi.MustProvisionVolumes))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyUi.MustProvisionCpu))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyUi.MustProvisionOsTemplates))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyUi.MustProvisionOsTemplatesPath))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyUi.MustProvisionDvdLibrary))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyUi.MustProvisionDvdLibraryPath))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyUi.MustProvisionScvmmDvdLibrary))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyUi.MustProvisionVirtualDiskType))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyUi.MustProvisionHostnamePattern))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyUi.MustProvisionStopAction))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyUi.MustProvisionStartAction))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyUi.MustProvisionStartupDelay))]
        public static partial VirtualPrivateServersPolicyModel ToVirtualPrivateServersPolicyModel(VirtualPrivateServersPolicyUi source);

        /// <summary>
        /// Because of MappingTarget, Mapperly writes into the given model instead of creating one.
        /// Members not mapped here keep the values they already had on target. This method has no
        /// ignore attributes, unlike ToVirtualPrivateServersPolicyModel.
        /// </summary>
        public static partial void UpdateVirtualPrivateServersPolicyModel(VirtualPrivateServersPolicyUi source, [MappingTarget] VirtualPrivateServersPolicyModel target);

        /// <summary>
        /// Copies the model's name-matched members onto an existing UserSettings instance. The
        /// MustProvision* flags are excluded on the source side, and the collection and lookup
        /// members of UserSettings are excluded on the target side, so only matching policy
        /// properties are written.
        /// </summary>
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyModel.MustProvisionOnHostname))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyModel.MustProvisionOnHost))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyModel.MustProvisionOnPool))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyModel.MustProvisionOnCloud))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyModel.MustProvisionNetworkAdapters))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyModel.MustProvisionVolumes))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyModel.MustProvisionCpu))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyModel.MustProvisionOsTemplates))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyModel.MustProvisionOsTemplatesPath))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyModel.MustProvisionDvdLibrary))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyModel.MustProvisionDvdLibraryPath))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyModel.MustProvisionScvmmDvdLibrary))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyModel.MustProvisionVirtualDiskType))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyModel.MustProvisionHostnamePattern))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyModel.MustProvisionStopAction))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyModel.MustProvisionStartAction))]
        [MapperIgnoreSource(nameof(VirtualPrivateServersPolicyModel.MustProvisionStartupDelay))]
        [MapperIgnoreTarget(nameof(UserSettings.Count))]
        [MapperIgnoreTarget(nameof(UserSettings.Initialize))]
        [MapperIgnoreTarget(nameof(UserSettings.IsLoaded))]
        [MapperIgnoreTarget(nameof(UserSettings.IsReadOnly))]
        [MapperIgnoreTarget(nameof(UserSettings.Item))]
        [MapperIgnoreTarget(nameof(UserSettings.Keys))]
        [MapperIgnoreTarget(nameof(UserSettings.Values))]
        [MapperIgnoreTarget(nameof(UserSettings.Contains))]
        [MapperIgnoreTarget(nameof(UserSettings.CopyTo))]
        [MapperIgnoreTarget(nameof(UserSettings.GetEnumerator))]
        [MapperIgnoreTarget(nameof(UserSettings.GetString))]
        private static partial void FillUserSettingsTypeCore(VirtualPrivateServersPolicyModel source, [MappingTarget] UserSettings target);

    }
}
