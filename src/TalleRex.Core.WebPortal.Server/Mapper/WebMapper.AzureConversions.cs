/*
 * Null-tolerant wrappers that turn Azure backup, metric, network, score, tenant, access, role,
 * subscription, refund, service-health and library-permission models into their UI counterparts by
 * delegating each item to the matching To...Ui converter of WebMapper. Array wrappers project
 * every element in source order and replace a null array with an empty one, so callers always get
 * an array. Single-object wrappers hand a non-null source to the converter and pass null straight
 * through. No state is shared and no call order is required; every method here is a static
 * pass-through.
 */
using System;
using System.Linq;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureGdap;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Dto.Reports;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.CustomerSnapshotReport;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Maps each recovery point through ToAzureRecoveryPointUi, keeping order and length: a
        /// three-element source yields a three-element UI array, while a null source yields a
        /// zero-length array.
        /// </summary>
        private static AzureRecoveryPointUi[] AsAutoMapper268(AzureRecoveryPoint[] source)
        {
            // ToArray runs the projection at once, so every conversion happens inside this call
            // and the caller receives a new array rather than a deferred query over the source.
            if (source != null)
                return source.Select(x => ToAzureRecoveryPointUi(x)).ToArray();
            // Array.Empty returns a shared zero-length instance; sharing it is harmless because an
            // empty array has no elements to overwrite.
            return Array.Empty<AzureRecoveryPointUi>();
        }

        /// <summary>
        /// Behaves exactly like AsAutoMapper268, so either can back a recovery-point array mapping.
        /// </summary>
        private static AzureRecoveryPointUi[] AsAutoMapper269(AzureRecoveryPoint[] source)
        {
            if (source != null)
                return source.Select(x => ToAzureRecoveryPointUi(x)).ToArray();
            return Array.Empty<AzureRecoveryPointUi>();
        }

        /// <summary>
        /// Same null-to-empty contract for SQL backups, converting each one with ToSqlBackupUi;
        /// AsAutoMapper271 below is identical.
        /// </summary>
        private static SqlBackupUi[] AsAutoMapper270(SqlBackup[] source)
        {
            if (source != null)
                return source.Select(x => ToSqlBackupUi(x)).ToArray();
            return Array.Empty<SqlBackupUi>();
        }

        private static SqlBackupUi[] AsAutoMapper271(SqlBackup[] source)
        {
            if (source != null)
                return source.Select(x => ToSqlBackupUi(x)).ToArray();
            return Array.Empty<SqlBackupUi>();
        }

        /// <summary>
        /// Storage restorable time ranges map one to one through ToStorageRestorableTimeRangeUi, in
        /// the same order; AsAutoMapper273 behaves the same.
        /// </summary>
        private static StorageRestorableTimeRangeUi[] AsAutoMapper272(StorageRestorableTimeRange[] source)
        {
            if (source != null)
                return source.Select(x => ToStorageRestorableTimeRangeUi(x)).ToArray();
            return Array.Empty<StorageRestorableTimeRangeUi>();
        }

        private static StorageRestorableTimeRangeUi[] AsAutoMapper273(StorageRestorableTimeRange[] source)
        {
            if (source != null)
                return source.Select(x => ToStorageRestorableTimeRangeUi(x)).ToArray();
            return Array.Empty<StorageRestorableTimeRangeUi>();
        }

        /// <summary>
        /// Metric availabilities map through ToMetricAvailabilityUi, with null becoming an empty
        /// array; AsAutoMapper275 is identical.
        /// </summary>
        private static MetricAvailabilityUi[] AsAutoMapper274(MetricAvailability[] source)
        {
            if (source != null)
                return source.Select(x => ToMetricAvailabilityUi(x)).ToArray();
            return Array.Empty<MetricAvailabilityUi>();
        }

        private static MetricAvailabilityUi[] AsAutoMapper275(MetricAvailability[] source)
        {
            if (source != null)
                return source.Select(x => ToMetricAvailabilityUi(x)).ToArray();
            return Array.Empty<MetricAvailabilityUi>();
        }

        /// <summary>
        /// Single-object wrapper: unlike the array wrappers, a null saved search stays null instead
        /// of becoming an empty object.
        /// </summary>
        private static SavedSearchPropertiesUi AsAutoMapper276(SavedSearchProperties source)
        {
            // Casting to object makes this a plain reference check that ignores any == or !=
            // operator the type may overload.
            if ((object)source != null)
                return ToSavedSearchPropertiesUi(source);
            return null;
        }

        /// <summary>
        /// Subnets map element by element through ToAzureSubnetUi; AsAutoMapper278 follows the same
        /// contract.
        /// </summary>
        private static AzureSubnetUi[] AsAutoMapper277(AzureSubnet[] source)
        {
            if (source != null)
                return source.Select(x => ToAzureSubnetUi(x)).ToArray();
            return Array.Empty<AzureSubnetUi>();
        }

        private static AzureSubnetUi[] AsAutoMapper278(AzureSubnet[] source)
        {
            if (source != null)
                return source.Select(x => ToAzureSubnetUi(x)).ToArray();
            return Array.Empty<AzureSubnetUi>();
        }

        /// <summary>
        /// Secure score entries convert through ToSecureScoreInfoUi, and a null source gives an
        /// empty array; AsAutoMapper280 matches.
        /// </summary>
        private static SecureScoreInfoUi[] AsAutoMapper279(SecureScoreInfo[] source)
        {
            if (source != null)
                return source.Select(x => ToSecureScoreInfoUi(x)).ToArray();
            return Array.Empty<SecureScoreInfoUi>();
        }

        private static SecureScoreInfoUi[] AsAutoMapper280(SecureScoreInfo[] source)
        {
            if (source != null)
                return source.Select(x => ToSecureScoreInfoUi(x)).ToArray();
            return Array.Empty<SecureScoreInfoUi>();
        }

        /// <summary>
        /// Converts an O365Address into a TenantAddressUi, returning null when the address is
        /// absent.
        /// </summary>
        private static TenantAddressUi AsAutoMapper281(O365Address source)
        {
            if ((object)source != null)
                return ToTenantAddressUi(source);
            return null;
        }

        /// <summary>
        /// Access containers and, in the next method, access details keep the null-in, null-out
        /// rule of the single-object wrappers.
        /// </summary>
        private static AccessContainerUi AsAutoMapper282(AccessContainer source)
        {
            if ((object)source != null)
                return ToAccessContainerUi(source);
            return null;
        }

        private static AccessDetailsUi AsAutoMapper283(AccessDetails source)
        {
            if ((object)source != null)
                return ToAccessDetailsUi(source);
            return null;
        }

        /// <summary>
        /// Unified roles map one to one through ToUnifiedRoleUi; AsAutoMapper285 is the same.
        /// </summary>
        private static UnifiedRoleUi[] AsAutoMapper284(UnifiedRole[] source)
        {
            if (source != null)
                return source.Select(x => ToUnifiedRoleUi(x)).ToArray();
            return Array.Empty<UnifiedRoleUi>();
        }

        private static UnifiedRoleUi[] AsAutoMapper285(UnifiedRole[] source)
        {
            if (source != null)
                return source.Select(x => ToUnifiedRoleUi(x)).ToArray();
            return Array.Empty<UnifiedRoleUi>();
        }

        /// <summary>
        /// Partner subscriptions convert through ToPartnerSubscriptionUi with the null-to-empty
        /// rule; AsAutoMapper287 is identical.
        /// </summary>
        private static PartnerSubscriptionUi[] AsAutoMapper286(PartnerSubscription[] source)
        {
            if (source != null)
                return source.Select(x => ToPartnerSubscriptionUi(x)).ToArray();
            return Array.Empty<PartnerSubscriptionUi>();
        }

        private static PartnerSubscriptionUi[] AsAutoMapper287(PartnerSubscription[] source)
        {
            if (source != null)
                return source.Select(x => ToPartnerSubscriptionUi(x)).ToArray();
            return Array.Empty<PartnerSubscriptionUi>();
        }

        /// <summary>
        /// Refundable quantities map in source order, and a null array becomes an empty one;
        /// AsAutoMapper289 matches.
        /// </summary>
        private static RefundableQuantityUi[] AsAutoMapper288(RefundableQuantity[] source)
        {
            if (source != null)
                return source.Select(x => ToRefundableQuantityUi(x)).ToArray();
            return Array.Empty<RefundableQuantityUi>();
        }

        private static RefundableQuantityUi[] AsAutoMapper289(RefundableQuantity[] source)
        {
            if (source != null)
                return source.Select(x => ToRefundableQuantityUi(x)).ToArray();
            return Array.Empty<RefundableQuantityUi>();
        }

        /// <summary>
        /// Service health issues convert through ToServiceHealthIssueUi; AsAutoMapper291 has the
        /// same behaviour.
        /// </summary>
        private static ServiceHealthIssueUi[] AsAutoMapper290(ServiceHealthIssue[] source)
        {
            if (source != null)
                return source.Select(x => ToServiceHealthIssueUi(x)).ToArray();
            return Array.Empty<ServiceHealthIssueUi>();
        }

        private static ServiceHealthIssueUi[] AsAutoMapper291(ServiceHealthIssue[] source)
        {
            if (source != null)
                return source.Select(x => ToServiceHealthIssueUi(x)).ToArray();
            return Array.Empty<ServiceHealthIssueUi>();
        }

        /// <summary>
        /// Library user permissions follow the same rule: each converts through
        /// ToLibraryUserPermissionUi, and null gives an empty array.
        /// </summary>
        private static LibraryUserPermissionUi[] AsAutoMapper292(LibraryUserPermission[] source)
        {
            if (source != null)
                return source.Select(x => ToLibraryUserPermissionUi(x)).ToArray();
            return Array.Empty<LibraryUserPermissionUi>();
        }
    }
}
