/*
 * Mapperly-generated conversions between enterprise-server types and web portal UI DTOs for
 * privileged access requests, eligible Entra roles and groups, task logs, server machines,
 * installer logs and license files. Most members are bodyless partial declarations that the
 * generator fills in. Where one target property needs custom logic, a private Core method is
 * generated with that property ignored. A public wrapper then returns null on null input, calls
 * the Core method, and sets the ignored property through Safe. Helpers below format display
 * strings and photo URLs from source values.
 */
using TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.Licensing;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Upgrade;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.Core;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        public static partial PrivilegeIdentities? ToPrivilegeIdentities(PrivilegeIdentitiesUi? source);

        /// <summary>
        /// The ignore stops the generator from copying TimeToLeave directly, so the wrapper below
        /// can rescale it.
        /// </summary>
        [MapperIgnoreTarget(nameof(CreatePAMRequestData.TimeToLeave))]
        private static partial CreatePAMRequestData? ToCreatePAMRequestDataCore(CreatePamRequestData? source);
        public static CreatePAMRequestData? ToCreatePAMRequestData(CreatePamRequestData? source)
        {
            if (source == null) return null;
            var dest = ToCreatePAMRequestDataCore(source);
            // The cast applies to TimeToLeave alone, and the result is multiplied by 3600, turning
            // hours into seconds: 2 becomes 7200.
            dest.TimeToLeave = Safe(() => (int)source.TimeToLeave * 60 * 60);
            return dest;
        }

        /// <summary>
        /// CurrentAccessStatus is derived from the request's status history, not copied, so the
        /// generator must skip it.
        /// </summary>
        [MapperIgnoreTarget(nameof(PamRequest.CurrentAccessStatus))]
        private static partial PamRequest? ToPamRequestCore(PrivilegedAccessManagementRequest? source);
        public static PamRequest? ToPamRequest(PrivilegedAccessManagementRequest? source)
        {
            // Returning early lets the Core result be used without a null check, since it only
            // returns null for null input.
            if (source == null) return null;
            var dest = ToPamRequestCore(source);
            dest.CurrentAccessStatus = Safe(() => GetStatusHistory(source));
            return dest;   
        }

        public static partial PamResponseDataUi? ToPamResponseDataUi(PamResponseData? source);

        /// <summary>
        /// ByValue pairs enum members by their numeric values, not by their names.
        /// </summary>
        [MapEnum(EnumMappingStrategy.ByValue)]
        public static partial PamRequestStatusUi ToPamRequestStatusUi(PrivilegedAccessManagementRequestStatusEnum source);

        public static partial PrivilegedAccessManagementRequestStatusEnum ToPrivilegedAccessManagementRequestStatusEnum(PamRequestStatusUi source);

        public static partial PamUserDataGroup? ToPamUserDataGroup(PrivilegedAccessManagementUserDataGroup? source);

        public static partial PamUserData? ToPamUserData(PrivilegedAccessManagementUserData? source);

        public static partial UserPimEligibleRoleUi? ToUserPimEligibleRoleUi(UserPimEligibleRole? source);

        public static partial UserPimEligibleGroupUi? ToUserPimEligibleGroupUi(UserPimEligibleGroup? source);

        public static partial PimEligibleEntraGroupUi? ToPimEligibleEntraGroupUi(PimEligibleEntraGroup? source);

        public static partial PamRequestData? ToPamRequestData(PrivilegedAccessManagementRequestData? source);

        public static partial CreatePamRequestResultUi ToCreatePamRequestResultUi(CreatePamRequestResult source);

        public static partial PamRequestEntraGroupUi? ToPamRequestEntraGroupUi(PamRequestEntraGroup? source);

        public static partial PamRequestEntraRoleUi? ToPamRequestEntraRoleUi(PamRequestEntraRole? source);

        private static string BuildPhotoProxyUrl(string externalPath)
        {
            if (string.IsNullOrEmpty(externalPath))
                return externalPath;

            if (!externalPath.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                return externalPath; 

            return $"/api/Documentation/DocGallery/Image?path={Uri.EscapeDataString(externalPath)}";
        }

        static string? PamUpdatedBy(PrivilegedAccessManagementRequestExtended src)
        {
            // Returns empty when there is no UpdatedBy reference, or when it has neither a
            // username nor an email.
            if (src.UpdatedBy == null || (string.IsNullOrEmpty(src.UpdatedByUsername) && string.IsNullOrEmpty(src.UpdatedByEmail))) return string.Empty;
            if (!string.IsNullOrEmpty(src.UpdatedByEmail)) return string.IsNullOrEmpty(src.UpdatedByUsername) ? src.UpdatedByEmail : $"{src.UpdatedByUsername} ({src.UpdatedByEmail})";
            return src.UpdatedByUsername;
        }

        static string? PamGroupInfo(PrivilegedAccessManagementRequestExtended src)
        {
            // Null collections are treated as empty, so a request with no assignments of any kind
            // yields "Main Group".
            var groups = src.Groups ?? [];
            var entraRoles = src.EntraRoles ?? [];
            var entraGroups = src.EntraGroups ?? [];
            if (!groups.Any() && !entraRoles.Any() && !entraGroups.Any()) return "Main Group";
            // Union drops repeated display names across all three lists and keeps first-seen
            // order. Groups ["A"] and roles ["A","R"] give "A, R".
            return string.Join(", ", groups.Select(x => x.DisplayNameHistory).Union(entraRoles.Select(r => r.DisplayNameHistory))
                .Union(entraGroups.Select(r => r.DisplayNameHistory)));
        }

        public static partial TaskLogDetailsUi? ToTaskLogDetailsUi(TaskLogDetails? source);

        public static partial ServerMachineUi? ToServerMachineUi(ServerMachine? source);

        public static partial ServerComponentUi? ToServerComponentUi(ServerComponent? source);

        public static partial MaintenanceModeUi ToMaintenanceModeUi(MaintenanceMode source);

        public static partial InstallerLogEntryUi? ToInstallerLogEntryUi(InstallerLogEntry? source);

        public static partial LicenseFileQuotaUi? ToLicenseFileQuotaUi(LicenseFileQuota? source);

        /// <summary>
        /// The source holds Country as a plain name, while the UI expects a CountryUi object, so
        /// the generator skips this property.
        /// </summary>
        [MapperIgnoreTarget(nameof(LicenseFileUi.Country))]
        private static partial LicenseFileUi? ToLicenseFileUiCore(LicenseFile? source);
        public static LicenseFileUi? ToLicenseFileUi(LicenseFile? source)
        {
            if (source == null) return null;
            var dest = ToLicenseFileUiCore(source);
            // Only Name is filled. Other CountryUi members keep their defaults.
            dest.Country = Safe(() => new CountryUi { Name = source.Country });
            return dest;
        }

        [MapperIgnoreTarget(nameof(LicenseFile.Country))]
        private static partial LicenseFile? ToLicenseFileCore(LicenseFileUi? source);
        /// <summary>
        /// Declared as an extension method, unlike the other wrappers here. A UI country of null
        /// maps to an empty string.
        /// </summary>
        public static LicenseFile? ToLicenseFile(this LicenseFileUi? source)
        {
            if (source == null) return null;
            var dest = ToLicenseFileCore(source);
            dest.Country = Safe(() => source.Country != null ? source.Country.Name : string.Empty);
            return dest;
        }
    }
}
