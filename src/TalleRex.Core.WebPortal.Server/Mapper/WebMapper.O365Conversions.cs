/*
 * Converts provider-side lists (Microsoft 365 backup restore sessions, service apps and unit
 * changes, Azure metric criteria, Office 365 license plans, offers, prices and resource groups,
 * role definitions, Teams emergency numbers) into the portal's UI DTO collections. Each private
 * helper maps one element type through a per-element converter of WebMapper and returns either a
 * List or an array. The helpers keep no state and do not depend on call order. A null input always
 * yields an empty collection rather than null.
 */
using System.Collections.Generic;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using System.Linq;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Select keeps the source order, so the UI list lines up index for index with the provider
        /// list, and ToList runs the mapping at once. The result is therefore a separate list:
        /// adding to or removing from the source afterwards does not change it.
        /// </summary>
        private static List<M365BackupRestoreSessionUi> AsAutoMapper653(List<M365BackupRestoreSession> source)
        {
            if (source != null)
            {
                return source.Select(x => ToM365BackupRestoreSessionUi(x)).ToList();
            }
            // A fresh empty list is returned on null, so callers can add to it or enumerate it
            // without a null check. An empty source instead takes the branch above and also yields
            // an empty list.
            return new List<M365BackupRestoreSessionUi>();
        }
        /// <summary>
        /// Same input, output and converter as AsAutoMapper653, so either one gives equal results
        /// for the same restore sessions.
        /// </summary>
        private static List<M365BackupRestoreSessionUi> AsAutoMapper654(List<M365BackupRestoreSession> source)
        {
            if (source != null)
            {
                return source.Select(x => ToM365BackupRestoreSessionUi(x)).ToList();
            }
            return new List<M365BackupRestoreSessionUi>();
        }
        /// <summary>
        /// Maps backup service app info entries one by one through ToM365BackupServiceAppInfoUi.
        /// AsAutoMapper656 below has the same body.
        /// </summary>
        private static List<M365BackupServiceAppInfoUi> AsAutoMapper655(List<M365BackupServiceAppInfo> source)
        {
            if (source != null)
            {
                return source.Select(x => ToM365BackupServiceAppInfoUi(x)).ToList();
            }
            return new List<M365BackupServiceAppInfoUi>();
        }
        private static List<M365BackupServiceAppInfoUi> AsAutoMapper656(List<M365BackupServiceAppInfo> source)
        {
            if (source != null)
            {
                return source.Select(x => ToM365BackupServiceAppInfoUi(x)).ToList();
            }
            return new List<M365BackupServiceAppInfoUi>();
        }
        /// <summary>
        /// Converts backup unit changes through ToM365BackupUnitChangeUi. AsAutoMapper658 below is
        /// identical.
        /// </summary>
        private static List<M365BackupUnitChangeUi> AsAutoMapper657(List<M365BackupUnitChange> source)
        {
            if (source != null)
            {
                return source.Select(x => ToM365BackupUnitChangeUi(x)).ToList();
            }
            return new List<M365BackupUnitChangeUi>();
        }
        private static List<M365BackupUnitChangeUi> AsAutoMapper658(List<M365BackupUnitChange> source)
        {
            if (source != null)
            {
                return source.Select(x => ToM365BackupUnitChangeUi(x)).ToList();
            }
            return new List<M365BackupUnitChangeUi>();
        }
        /// <summary>
        /// Returns an array instead of a List, so the caller gets a fixed-size result. For example,
        /// three metric criteria give a MetricCriteriaUi array of length 3.
        /// </summary>
        private static MetricCriteriaUi[] AsAutoMapper659(List<MetricCriteriaObject> source)
        {
            if (source != null)
            {
                return source.Select(x => ToMetricCriteriaUi(x)).ToArray();
            }
            // A new zero-length array is created on each null call, and the caller never receives
            // null.
            return new MetricCriteriaUi[0];
        }
        private static MetricCriteriaUi[] AsAutoMapper660(List<MetricCriteriaObject> source)
        {
            if (source != null)
            {
                return source.Select(x => ToMetricCriteriaUi(x)).ToArray();
            }
            return new MetricCriteriaUi[0];
        }
        private static List<O365LicenseServicePlanUi> AsAutoMapper661(List<O365LicenseServicePlan> source)
        {
            if (source != null)
            {
                return source.Select(x => ToO365LicenseServicePlanUi(x)).ToList();
            }
            return new List<O365LicenseServicePlanUi>();
        }
        private static List<O365LicenseServicePlanUi> AsAutoMapper662(List<O365LicenseServicePlan> source)
        {
            if (source != null)
            {
                return source.Select(x => ToO365LicenseServicePlanUi(x)).ToList();
            }
            return new List<O365LicenseServicePlanUi>();
        }
        /// <summary>
        /// Each O365Offer becomes an O365OfferWithPrerequisites through
        /// ToO365OfferWithPrerequisites. The output type carries no Ui suffix, unlike the other
        /// helpers. AsAutoMapper664 has the same body.
        /// </summary>
        private static O365OfferWithPrerequisites[] AsAutoMapper663(List<O365Offer> source)
        {
            if (source != null)
            {
                return source.Select(x => ToO365OfferWithPrerequisites(x)).ToArray();
            }
            return new O365OfferWithPrerequisites[0];
        }
        private static O365OfferWithPrerequisites[] AsAutoMapper664(List<O365Offer> source)
        {
            if (source != null)
            {
                return source.Select(x => ToO365OfferWithPrerequisites(x)).ToArray();
            }
            return new O365OfferWithPrerequisites[0];
        }
        /// <summary>
        /// Maps offer prices to an O365OfferPriceUi array. AsAutoMapper666 below matches it.
        /// </summary>
        private static O365OfferPriceUi[] AsAutoMapper665(List<O365OfferPrice> source)
        {
            if (source != null)
            {
                return source.Select(x => ToO365OfferPriceUi(x)).ToArray();
            }
            return new O365OfferPriceUi[0];
        }
        private static O365OfferPriceUi[] AsAutoMapper666(List<O365OfferPrice> source)
        {
            if (source != null)
            {
                return source.Select(x => ToO365OfferPriceUi(x)).ToArray();
            }
            return new O365OfferPriceUi[0];
        }
        /// <summary>
        /// Four helpers (667 to 670) share the ToO365ResourceGroupUi converter. 667 and 669 return
        /// arrays, while 668 and 670 return Lists, so the caller's target type decides which one
        /// applies.
        /// </summary>
        private static O365ResourceGroupUi[] AsAutoMapper667(List<O365ResourceGroup> source)
        {
            if (source != null)
            {
                return source.Select(x => ToO365ResourceGroupUi(x)).ToArray();
            }
            return new O365ResourceGroupUi[0];
        }
        /// <summary>
        /// This is the List-returning variant of the resource group mapping and has the same null
        /// handling as the array version.
        /// </summary>
        private static List<O365ResourceGroupUi> AsAutoMapper668(List<O365ResourceGroup> source)
        {
            if (source != null)
            {
                return source.Select(x => ToO365ResourceGroupUi(x)).ToList();
            }
            return new List<O365ResourceGroupUi>();
        }
        private static O365ResourceGroupUi[] AsAutoMapper669(List<O365ResourceGroup> source)
        {
            if (source != null)
            {
                return source.Select(x => ToO365ResourceGroupUi(x)).ToArray();
            }
            return new O365ResourceGroupUi[0];
        }
        private static List<O365ResourceGroupUi> AsAutoMapper670(List<O365ResourceGroup> source)
        {
            if (source != null)
            {
                return source.Select(x => ToO365ResourceGroupUi(x)).ToList();
            }
            return new List<O365ResourceGroupUi>();
        }
        /// <summary>
        /// Role definitions are converted with MapEnum&lt;RoleDefinitionUi&gt; instead of a
        /// dedicated To converter, and the result is collected into an array.
        /// </summary>
        private static RoleDefinitionUi[] AsAutoMapper671(List<RoleDefinition> source)
        {
            if (source != null)
            {
                return source.Select(x => MapEnum<RoleDefinitionUi>(x)).ToArray();
            }
            return new RoleDefinitionUi[0];
        }
        /// <summary>
        /// Maps Teams emergency numbers through ToEmergencyNumberUi into a List. A null source
        /// gives an empty list.
        /// </summary>
        private static List<EmergencyNumberUi> AsAutoMapper672(List<EmergencyNumber> source)
        {
            if (source != null)
            {
                return source.Select(x => ToEmergencyNumberUi(x)).ToList();
            }
            return new List<EmergencyNumberUi>();
        }
        /// <summary>
        /// Matches AsAutoMapper672 exactly, so both give equal results for the same input.
        /// </summary>
        private static List<EmergencyNumberUi> AsAutoMapper673(List<EmergencyNumber> source)
        {
            if (source != null)
            {
                return source.Select(x => ToEmergencyNumberUi(x)).ToList();
            }
            return new List<EmergencyNumberUi>();
        }
    }
}
