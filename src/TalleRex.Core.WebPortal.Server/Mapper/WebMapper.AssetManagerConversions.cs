/*
 * Converts lists of web portal DTOs into the matching server-side list types by handing each
 * element to a per-item converter declared elsewhere in the WebMapper partial class. Every method
 * has the same shape: a null input list yields a new empty list, and otherwise the elements are
 * projected in their original order and copied into a new list with ToList. The methods come in
 * pairs with identical bodies, so both members of a pair return the same result for the same
 * input. No state is shared between calls, and each call builds a fresh list.
 */
using System.Collections.Generic;
using System.Linq;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Maps archived asset property DTOs to server ArchivedAssetProperties; an input of three
        /// items gives three items in the same order, the first built from source[0].
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.AssetManager.ArchivedAssetProperties> AsAutoMapper367(List<TalleRex.Core.WebPortal.Dto.AssetManager.ArchivedAssetPropertiesUi> source)
        {
            // The null check lets callers pass an absent list and still receive a list they can
            // enumerate or add to without a further check.
            if (source != null) {
                // ToList runs the projection immediately, so every ToArchivedAssetProperties call
                // happens here rather than when the caller enumerates, and later changes to the
                // source list do not affect the result.
                return source.Select(x => ToArchivedAssetProperties(x)).ToList();
            }
            // A null source gives a new empty list with Count 0; an empty non-null source takes
            // the Select branch instead and also gives Count 0.
            return new List<TalleRex.EnterpriseServer.Base.AssetManager.ArchivedAssetProperties>();
        }
        
        /// <summary>
        /// Same body as AsAutoMapper367, so a change made to only one of them makes the two return
        /// different results for the same input.
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.AssetManager.ArchivedAssetProperties> AsAutoMapper368(List<TalleRex.Core.WebPortal.Dto.AssetManager.ArchivedAssetPropertiesUi> source)
        {
            if (source != null) {
                return source.Select(x => ToArchivedAssetProperties(x)).ToList();
            }
            return new List<TalleRex.EnterpriseServer.Base.AssetManager.ArchivedAssetProperties>();
        }
        
        /// <summary>
        /// Maps asset type property DTOs one-to-one through ToAssetManagerAssetTypeProperty, so for
        /// a non-null source the output length equals the input length.
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerAssetTypeProperty> AsAutoMapper369(List<TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerAssetTypePropertyUi> source)
        {
            if (source != null) {
                return source.Select(x => ToAssetManagerAssetTypeProperty(x)).ToList();
            }
            return new List<TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerAssetTypeProperty>();
        }
        
        /// <summary>
        /// Same body as AsAutoMapper369, including the empty list returned for a null source.
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerAssetTypeProperty> AsAutoMapper370(List<TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerAssetTypePropertyUi> source)
        {
            if (source != null) {
                return source.Select(x => ToAssetManagerAssetTypeProperty(x)).ToList();
            }
            return new List<TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerAssetTypeProperty>();
        }
        
        /// <summary>
        /// Converts device mapping property DTOs, passing each element through
        /// ToAssetManagerDeviceMappingProperty in list order.
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerDeviceMappingProperty> AsAutoMapper371(List<TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerDeviceMappingPropertyUi> source)
        {
            if (source != null) {
                return source.Select(x => ToAssetManagerDeviceMappingProperty(x)).ToList();
            }
            return new List<TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerDeviceMappingProperty>();
        }
        
        /// <summary>
        /// Same conversion as AsAutoMapper371; the pair differs only in name.
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerDeviceMappingProperty> AsAutoMapper372(List<TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerDeviceMappingPropertyUi> source)
        {
            if (source != null) {
                return source.Select(x => ToAssetManagerDeviceMappingProperty(x)).ToList();
            }
            return new List<TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerDeviceMappingProperty>();
        }
        
        /// <summary>
        /// Turns category DTOs into AssetManagerTinyCategory items and returns a fresh list on
        /// every call, so callers may modify it.
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerTinyCategory> AsAutoMapper373(List<TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerTinyCategoryUi> source)
        {
            if (source != null) {
                return source.Select(x => ToAssetManagerTinyCategory(x)).ToList();
            }
            return new List<TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerTinyCategory>();
        }
        
        /// <summary>
        /// Same body as AsAutoMapper373.
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerTinyCategory> AsAutoMapper374(List<TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerTinyCategoryUi> source)
        {
            if (source != null) {
                return source.Select(x => ToAssetManagerTinyCategory(x)).ToList();
            }
            return new List<TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerTinyCategory>();
        }
        
        /// <summary>
        /// Converts type DTOs into AssetManagerTinyType items by way of ToAssetManagerTinyType.
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerTinyType> AsAutoMapper375(List<TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerTinyTypeUi> source)
        {
            if (source != null) {
                return source.Select(x => ToAssetManagerTinyType(x)).ToList();
            }
            return new List<TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerTinyType>();
        }
        
        /// <summary>
        /// Same body as AsAutoMapper375.
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerTinyType> AsAutoMapper376(List<TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerTinyTypeUi> source)
        {
            if (source != null) {
                return source.Select(x => ToAssetManagerTinyType(x)).ToList();
            }
            return new List<TalleRex.EnterpriseServer.Base.AssetManager.AssetManagerTinyType>();
        }
        
        /// <summary>
        /// Maps redirect URI DTOs to the automation integration type, with each element becoming
        /// one AutomationClientRedirectUri.
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.AutomationIntegration.AutomationClientRedirectUri> AsAutoMapper377(List<TalleRex.Core.WebPortal.Dto.AutomationIntegration.AutomationClientRedirectUriUi> source)
        {
            if (source != null) {
                return source.Select(x => ToAutomationClientRedirectUri(x)).ToList();
            }
            return new List<TalleRex.EnterpriseServer.Base.AutomationIntegration.AutomationClientRedirectUri>();
        }
        
        /// <summary>
        /// Same body as AsAutoMapper377.
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.AutomationIntegration.AutomationClientRedirectUri> AsAutoMapper378(List<TalleRex.Core.WebPortal.Dto.AutomationIntegration.AutomationClientRedirectUriUi> source)
        {
            if (source != null) {
                return source.Select(x => ToAutomationClientRedirectUri(x)).ToList();
            }
            return new List<TalleRex.EnterpriseServer.Base.AutomationIntegration.AutomationClientRedirectUri>();
        }
        
        /// <summary>
        /// The source type CustomerUi and the target CheckInCustomer have different names, so the
        /// pairing is fixed here and in ToCheckInCustomer rather than by matching names.
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.CheckIn.CheckInCustomer> AsAutoMapper379(List<TalleRex.Core.WebPortal.Dto.CheckIn.CustomerUi> source)
        {
            if (source != null) {
                return source.Select(x => ToCheckInCustomer(x)).ToList();
            }
            return new List<TalleRex.EnterpriseServer.Base.CheckIn.CheckInCustomer>();
        }
        
        /// <summary>
        /// Same body as AsAutoMapper379.
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.CheckIn.CheckInCustomer> AsAutoMapper380(List<TalleRex.Core.WebPortal.Dto.CheckIn.CustomerUi> source)
        {
            if (source != null) {
                return source.Select(x => ToCheckInCustomer(x)).ToList();
            }
            return new List<TalleRex.EnterpriseServer.Base.CheckIn.CheckInCustomer>();
        }
        
        /// <summary>
        /// Converts TicketUi items to CheckInTicket items with ToCheckInTicket and keeps their
        /// order.
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.CheckIn.CheckInTicket> AsAutoMapper381(List<TalleRex.Core.WebPortal.Dto.CheckIn.TicketUi> source)
        {
            if (source != null) {
                return source.Select(x => ToCheckInTicket(x)).ToList();
            }
            return new List<TalleRex.EnterpriseServer.Base.CheckIn.CheckInTicket>();
        }
        
        /// <summary>
        /// Same body as AsAutoMapper381.
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.CheckIn.CheckInTicket> AsAutoMapper382(List<TalleRex.Core.WebPortal.Dto.CheckIn.TicketUi> source)
        {
            if (source != null) {
                return source.Select(x => ToCheckInTicket(x)).ToList();
            }
            return new List<TalleRex.EnterpriseServer.Base.CheckIn.CheckInTicket>();
        }
        
        /// <summary>
        /// Maps job session log DTOs from the dashboards backup area to the agent-side log type.
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365.VeeamO365JobSessionLog> AsAutoMapper383(List<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.VeeamO365.VeeamO365JobSessionLogUi> source)
        {
            if (source != null) {
                return source.Select(x => ToVeeamO365JobSessionLog(x)).ToList();
            }
            return new List<TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365.VeeamO365JobSessionLog>();
        }
        
        /// <summary>
        /// Same body as AsAutoMapper383.
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365.VeeamO365JobSessionLog> AsAutoMapper384(List<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.VeeamO365.VeeamO365JobSessionLogUi> source)
        {
            if (source != null) {
                return source.Select(x => ToVeeamO365JobSessionLog(x)).ToList();
            }
            return new List<TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365.VeeamO365JobSessionLog>();
        }
        
        /// <summary>
        /// Maps job session object DTOs the same way as the log lists, through
        /// ToVeeamO365JobSessionObject.
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365.VeeamO365JobSessionObject> AsAutoMapper385(List<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.VeeamO365.VeeamO365JobSessionObjectUi> source)
        {
            if (source != null) {
                return source.Select(x => ToVeeamO365JobSessionObject(x)).ToList();
            }
            return new List<TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365.VeeamO365JobSessionObject>();
        }
        
        /// <summary>
        /// Same body as AsAutoMapper385.
        /// </summary>
        private static List<TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365.VeeamO365JobSessionObject> AsAutoMapper386(List<TalleRex.Core.WebPortal.Dto.Dashboards.Backups.VeeamO365.VeeamO365JobSessionObjectUi> source)
        {
            if (source != null) {
                return source.Select(x => ToVeeamO365JobSessionObject(x)).ToList();
            }
            return new List<TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365.VeeamO365JobSessionObject>();
        }
        
        /// <summary>
        /// Unlike the other targets, DnsRecord lives in the DNS provider layer rather than the
        /// enterprise server layer; each DnsRecordUi becomes one DnsRecord.
        /// </summary>
        private static List<TalleRex.Providers.Base.DNS.DnsRecord> AsAutoMapper387(List<TalleRex.Core.WebPortal.Dto.Domain.DnsRecordUi> source)
        {
            if (source != null) {
                return source.Select(x => ToDnsRecord(x)).ToList();
            }
            return new List<TalleRex.Providers.Base.DNS.DnsRecord>();
        }
        
        /// <summary>
        /// Same body as AsAutoMapper387.
        /// </summary>
        private static List<TalleRex.Providers.Base.DNS.DnsRecord> AsAutoMapper388(List<TalleRex.Core.WebPortal.Dto.Domain.DnsRecordUi> source)
        {
            if (source != null) {
                return source.Select(x => ToDnsRecord(x)).ToList();
            }
            return new List<TalleRex.Providers.Base.DNS.DnsRecord>();
        }
        
        private static IEnumerable<TalleRex.EnterpriseServer.Base.Servers.DomainInfo> AsAutoMapper389(List<TalleRex.Core.WebPortal.Dto.Domain.DomainUi> source)
        {
            if (source != null) {
                // Without ToList the returned sequence would be lazy, rerunning the conversion on
                // each enumeration and seeing any later changes to source.
                return source.Select(x => ToDomainInfo(x)).ToList();
            }
            // The empty case also returns a List typed as IEnumerable, which gives callers a
            // non-null sequence.
            return new List<TalleRex.EnterpriseServer.Base.Servers.DomainInfo>();
        }
        
        /// <summary>
        /// Same body as AsAutoMapper389, with the same eager List behind the IEnumerable type.
        /// </summary>
        private static IEnumerable<TalleRex.EnterpriseServer.Base.Servers.DomainInfo> AsAutoMapper390(List<TalleRex.Core.WebPortal.Dto.Domain.DomainUi> source)
        {
            if (source != null) {
                return source.Select(x => ToDomainInfo(x)).ToList();
            }
            return new List<TalleRex.EnterpriseServer.Base.Servers.DomainInfo>();
        }
    }
}
