/*
 * Converts remote desktop collection settings, custom RDP settings, messages, server info and
 * status, remote applications and command-line settings between provider models and their UI DTOs,
 * with Mapperly generating the bodies of the partial methods. Where a property needs a different
 * shape, a private generated Core method copies everything else with that target ignored, and a
 * public wrapper fills the ignored properties by hand. The hand-written parts turn strings into
 * enums, a comma-joined string into a flags value, and a flat UI setting into a nested RdpSetting.
 * Each public wrapper returns null for a null source before calling its Core method.
 */
using Riok.Mapperly.Abstractions;
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Dto.Organizations;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Providers.Base.Mail;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Server.Mapper {

    public static partial class WebMapper {
        /// <summary>
        /// Mapperly skips these four targets, so the generated copy leaves them unset;
        /// ToRdsCollectionSettingsUi assigns them afterwards from their string forms.
        /// </summary>
        [MapperIgnoreTarget(nameof(RdsCollectionSettingsUi.BrokenConnectionAction))]
        [MapperIgnoreTarget(nameof(RdsCollectionSettingsUi.EncryptionLevel))]
        [MapperIgnoreTarget(nameof(RdsCollectionSettingsUi.SecurityLayer))]
        [MapperIgnoreTarget(nameof(RdsCollectionSettingsUi.ClientDeviceRedirectionOptions))]
        private static partial RdsCollectionSettingsUi ToRdsCollectionSettingsUiCore(RdsCollectionSettings source);
        /// <summary>
        /// The generated copy is made first and the four string-backed properties are converted on
        /// top of it, so the hand-set values are the ones that remain.
        /// </summary>
        public static RdsCollectionSettingsUi? ToRdsCollectionSettingsUi(this RdsCollectionSettings? source) {
            if (source is null) return null;
            var ret = ToRdsCollectionSettingsUiCore(source);
            ret.BrokenConnectionAction = Safe(() => ToBrokenConnectionActionValuesUi(source.BrokenConnectionAction));
            ret.EncryptionLevel = Safe(() => ToEncryptionLevelUi(source.EncryptionLevel));
            ret.SecurityLayer = Safe(() => ToSecurityLayerValuesUi(source.SecurityLayer));
            ret.ClientDeviceRedirectionOptions = Eval(() => DecodeClientDeviceRedirectionOptions(source));
            return ret;
        }

        /// <summary>
        /// Parses case-insensitively; null or unrecognized text falls back to the enum's default
        /// value. Enum.TryParse also accepts a numeric string.
        /// </summary>
        private static BrokenConnectionActionValuesUi ToBrokenConnectionActionValuesUi(string str) =>
            Enum.TryParse<BrokenConnectionActionValuesUi>(str, true, out var action) ? action : default;

        /// <summary>
        /// Unparsable or null input yields ClientCompatible. For example, "clientcompatible" and
        /// text matching no member both give ClientCompatible.
        /// </summary>
        private static EncryptionLevelUi ToEncryptionLevelUi(string str) =>
            Enum.TryParse<EncryptionLevelUi>(str, true, out var enc) ? enc : EncryptionLevelUi.ClientCompatible;

        /// <summary>
        /// Same pattern as the two helpers above, with Negotiate as the fallback.
        /// </summary>
        private static SecurityLayerValuesUi ToSecurityLayerValuesUi(string str) =>
            Enum.TryParse<SecurityLayerValuesUi>(str, true, out var sec) ? sec : SecurityLayerValuesUi.Negotiate;

        /// <summary>
        /// Builds the flags value by testing each entry of ValidClientDeviceRedirectionOptions: if
        /// that entry's name occurs anywhere in the stored comma-joined text, its bit is ORed in.
        /// Bits not in that list are never set, even if their names appear in the text. A null
        /// string gives the zero value, with no flags set.
        /// </summary>
        private static ClientDeviceRedirectionOptionValuesUi DecodeClientDeviceRedirectionOptions(RdsCollectionSettings source) {
            if (source.ClientDeviceRedirectionOptions == null) return 0;
            var ret = ClientDeviceRedirectionOptionValuesUi.None;
            foreach (var item in ValidClientDeviceRedirectionOptions) {
                if (source.ClientDeviceRedirectionOptions.Contains(item.ToString())) {
                    ret |= item;
                }
            }
            return ret;
        }

        /// <summary>
        /// In the reverse direction the generated copy skips these four targets, and
        /// ToRdsCollectionSettings writes them as strings.
        /// </summary>
        [MapperIgnoreTarget(nameof(RdsCollectionSettings.BrokenConnectionAction))]
        [MapperIgnoreTarget(nameof(RdsCollectionSettings.EncryptionLevel))]
        [MapperIgnoreTarget(nameof(RdsCollectionSettings.SecurityLayer))]
        [MapperIgnoreTarget(nameof(RdsCollectionSettings.ClientDeviceRedirectionOptions))]
        private static partial RdsCollectionSettings ToRdsCollectionSettingsCore(RdsCollectionSettingsUi source);

        /// <summary>
        /// Enum properties are stored as their ToString text, which the TryParse helpers above read
        /// back case-insensitively.
        /// </summary>
        public static RdsCollectionSettings? ToRdsCollectionSettings(this RdsCollectionSettingsUi? source) {
            if (source is null) return null;
            var ret = ToRdsCollectionSettingsCore(source);
            ret.BrokenConnectionAction = Safe(() => source.BrokenConnectionAction.ToString());
            ret.EncryptionLevel = Safe(() => source.EncryptionLevel.ToString());
            ret.SecurityLayer = Safe(() => source.SecurityLayer.ToString());
            ret.ClientDeviceRedirectionOptions = Eval(() => EncodeClientDeviceRedirectionOptions(source));
            return ret;
        }

        /// <summary>
        /// Writes the name of each listed option whose bit is set, comma-joined in list order, so
        /// flags A and B give "A,B". With no bits set the result is an empty string, not null, and
        /// decoding that string sets no flags.
        /// </summary>
        private static string? EncodeClientDeviceRedirectionOptions(RdsCollectionSettingsUi source) {
            var parts = new List<string>();
            foreach (var option in ValidClientDeviceRedirectionOptions) {
                if (source.ClientDeviceRedirectionOptions.HasFlag(option)) {
                    parts.Add(option.ToString());
                }
            }
            return string.Join(',', parts);
        }

        /// <summary>
        /// The UI type is flat while the provider type nests these values under RdpSetting, so each
        /// MapProperty reads a nested path into a flat property. Code is skipped because it needs a
        /// numeric-to-enum conversion.
        /// </summary>
        [MapProperty(nameof(RdsCollectionCustomSetting.RdpSetting) + "." + nameof(RdpCollectionSetting.Id), nameof(RdsCollectionCustomSettingUi.Id))]
        [MapProperty(nameof(RdsCollectionCustomSetting.RdpSetting) + "." + nameof(RdpCollectionSetting.HideSetting), nameof(RdsCollectionCustomSettingUi.HideSetting))]
        [MapperIgnoreTarget(nameof(RdsCollectionCustomSettingUi.Code))]
        [MapProperty(nameof(RdsCollectionCustomSetting.RdpSetting) + "." + nameof(RdpCollectionSetting.Type), nameof(RdsCollectionCustomSettingUi.Type))]
        [MapProperty(nameof(RdsCollectionCustomSetting.RdpSetting) + "." + nameof(RdpCollectionSetting.Name), nameof(RdsCollectionCustomSettingUi.Name))]
        private static partial RdsCollectionCustomSettingUi ToRdsCollectionCustomSettingUiCore(RdsCollectionCustomSetting source);
        public static RdsCollectionCustomSettingUi? ToRdsCollectionCustomSettingUi(this RdsCollectionCustomSetting? source) {
            if (source is null) return null;
            var ret = ToRdsCollectionCustomSettingUiCore(source);
            // Code is set here because the generated copy ignored it.
            ret.Code = Safe(() => ToRdpSettingCodeUiString(source));
            return ret;
        }

        /// <summary>
        /// Turns the numeric Code into invariant-culture digits and parses them. For example, code
        /// 3 becomes "3" and then the RdpSettingCodeUi value 3. Enum.Parse accepts a number that
        /// has no defined member, and it throws on text that is not a number or member name.
        /// </summary>
        private static RdpSettingCodeUi ToRdpSettingCodeUiString(RdsCollectionCustomSetting source) =>
            Enum.Parse<RdpSettingCodeUi>(source.RdpSetting.Code.ToString(CultureInfo.InvariantCulture));

        private static partial RdsCollectionCustomSetting ToRdsCollectionCustomSettingCore(RdsCollectionCustomSettingUi source);
        /// <summary>
        /// The generated copy has no flat-to-nested configuration. So RdpSetting is created if
        /// absent, and each field, plus the converted code, is copied into it by hand, mirroring
        /// the MapProperty attributes of the forward mapping.
        /// </summary>
        public static RdsCollectionCustomSetting? ToRdsCollectionCustomSetting(this RdsCollectionCustomSettingUi? source) {
            if (source is null) return null;
            var ret = ToRdsCollectionCustomSettingCore(source);
            ret.RdpSetting ??= new RdpCollectionSetting();
            ret.RdpSetting.Id = Safe(() => source.Id);
            ret.RdpSetting.HideSetting = Safe(() => source.HideSetting);
            ret.RdpSetting.Code = Safe(() => ToRdpCollectionSettingCode(source));
            ret.RdpSetting.Type = Safe(() => source.Type);
            ret.RdpSetting.Name = Safe(() => source.Name);
            return ret;
        }

        /// <summary>
        /// Inverse of ToRdpSettingCodeUiString: the enum's underlying number, so a round trip keeps
        /// the code.
        /// </summary>
        private static int ToRdpCollectionSettingCode(RdsCollectionCustomSettingUi source) => (int)source.Code;

        #region RdsMessage <-> RdsMessageUi
        /// <summary>
        /// Mappt RdsMessage auf RdsMessageUi.
        /// </summary>
        /// <param name="source">Das zu mappende RdsMessage-Objekt.</param>
        /// <returns>Das gemappte RdsMessageUi-Objekt oder null, wenn die Quelle null ist.</returns>
        [MapperIgnoreTarget(nameof(RdsMessageUi.IsEnabled))]
        public static partial RdsMessageUi? ToRdsMessageUi(RdsMessage? source);
        /// <summary>
        /// Mappt RdsMessageUi auf RdsMessage.
        /// </summary>
        /// <param name="source">Das zu mappende RdsMessageUi-Objekt.</param>
        /// <returns>Das gemappte RdsMessage-Objekt oder null, wenn die Quelle null ist.</returns>
        public static partial RdsMessage? ToRdsMessage(RdsMessageUi? source);
        #endregion

        #region RdsServerInfo <-> RdsServerInfoUi
        /// <summary>
        /// Mappt RdsServerInfo auf RdsServerInfoUi.
        /// </summary>
        /// <param name="source">Das zu mappende RdsServerInfo-Objekt.</param>
        /// <returns>Das gemappte RdsServerInfoUi-Objekt oder null, wenn die Quelle null ist.</returns>
        [MapperIgnoreSource(nameof(RdsServerInfo.RdsCollections))]
        [MapperIgnoreSource(nameof(RdsServerInfo.RdsUserSessions))]
        public static partial RdsServerInfoUi? ToRdsServerInfoUi(RdsServerInfo? source);
        /// <summary>
        /// Mappt RdsServerInfoUi auf RdsServerInfo.
        /// </summary>
        /// <param name="source">Das zu mappende RdsServerInfoUi-Objekt.</param>
        /// <returns>Das gemappte RdsServerInfo-Objekt oder null, wenn die Quelle null ist.</returns>
        [MapperIgnoreTarget(nameof(RdsServerInfo.RdsCollections))]
        [MapperIgnoreTarget(nameof(RdsServerInfo.RdsUserSessions))]
        public static partial RdsServerInfo? ToRdsServerInfo(RdsServerInfoUi? source);
        #endregion

        #region RdsServerStatus <-> RdsServerStatusUi
        /// <summary>
        /// These enum and status mappings rely on Mapperly's member matching with no attributes.
        /// The failure-kind enum converts both ways, while the server status maps only from
        /// provider to UI.
        /// </summary>
        public static partial RdsServerStatusFailureKindUi ToRdsServerStatusFailureKindUi(RdsServerStatusFailureKind source);
        public static partial RdsServerStatusFailureKind ToRdsServerStatusFailureKind(RdsServerStatusFailureKindUi source);
        public static partial RdsServerStatusUi? ToRdsServerStatusUi(RdsServerStatusInfo? source);
        public static partial RdsServerDriveInfoUi? ToRdsServerDriveInfoUi(RdsServerDriveInfo? source);
        public static partial RdsServerDriveInfo? ToRdsServerDriveInfo(RdsServerDriveInfoUi? source);
        public static partial RdsNetworkAdapterInfoUi? ToRdsNetworkAdapterInfoUi(RdsNetworkAdapterInfo? source);
        public static partial RdsNetworkAdapterInfo? ToRdsNetworkAdapterInfo(RdsNetworkAdapterInfoUi? source);
        #endregion

        #region RemoteApplication <-> RemoteApplicationUi

        /// <summary>
        /// Extension methods over nullable sources. A StartMenuApp can also become a
        /// RemoteApplication, and a RemoteApplication can be turned back into a StartMenuApp.
        /// </summary>
        public static partial RemoteApplicationUi? ToRemoteApplicationUi(this RemoteApplication? source);
        public static partial RemoteApplication? ToRemoteApplication(this RemoteApplicationUi? source);
        public static partial RemoteApplication? ToRemoteApplication(this StartMenuApp? source);
        public static partial StartMenuApp? ToStartMenuApp(RemoteApplication? source);

        #endregion

        /// <summary>
        /// Command-line settings map in both directions without any overrides.
        /// </summary>
        public static partial CommandLineSettingsUi? ToCommandLineSettingsUi(CommandLineSettings? source);

        public static partial CommandLineSettings? ToCommandLineSettings(CommandLineSettingsUi? source);



        /// <summary>
        /// Each listed property is mapped explicitly, and SessionId is marked as an ignored source
        /// member, so it is not carried into the UI object. Unlike the public wrappers, this Core
        /// method takes and returns non-nullable types.
        /// </summary>
        [MapProperty(nameof(RdsUserSession.UserName), nameof(RdsUserSessionUi.UserName))]
        [MapProperty(nameof(RdsUserSession.HostServer), nameof(RdsUserSessionUi.HostServer))]
        [MapProperty(nameof(RdsUserSession.DomainName), nameof(RdsUserSessionUi.DomainName))]
        [MapProperty(nameof(RdsUserSession.IsVip), nameof(RdsUserSessionUi.IsVip))]
        [MapProperty(nameof(RdsUserSession.SamAccountName), nameof(RdsUserSessionUi.SamAccountName))]
        [MapProperty(nameof(RdsUserSession.ItemId), nameof(RdsUserSessionUi.ItemId))]
        [MapperIgnoreSource(nameof(RdsUserSession.SessionId))]
        private static partial RdsUserSessionUi ToRdsUserSessionUiCore(RdsUserSession source);
    }
}
