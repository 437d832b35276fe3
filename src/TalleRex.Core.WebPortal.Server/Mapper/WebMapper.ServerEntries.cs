/*
 * Converts between the web portal's UI DTOs and the enterprise-server and provider types, mostly
 * in both directions, using extension methods. Most methods are bodiless partial declarations
 * whose bodies the Mapperly source generator writes from matching property names, returning null
 * for null input. Attributes leave out source members that have no counterpart or are filled by
 * hand. Three pairs of members have a private generated core method behind a public hand-written
 * wrapper: the wrapper returns null early, calls the core, then sets the one field the generator
 * cannot convert.
 */
using Riok.Mapperly.Abstractions;
using System.Diagnostics.CodeAnalysis;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
	public static partial class WebMapper
	{
		// Mini data types
        public static partial EnterpriseServer.Base.HostedSolution.EsOrganizationMicrosoft365SecuritySettingsModel? ToEsOrganizationMicrosoft365SecuritySettingsModel(this TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security.Microsoft365SecuritySettingsUi? source);
        /// <summary>
        /// Maps a provider-side Windows service entry into the row shown in the server's system
        /// services list.
        /// </summary>
        public static partial TalleRex.Core.WebPortal.Dto.Settings.Servers.SystemServicesEntryUi? ToSystemServicesEntryUi(this TalleRex.Providers.Base.Common.SystemService? source);
        public static partial TalleRex.Core.WebPortal.Dto.Server.ProviderInfoUi? ToProviderInfoUi(this TalleRex.EnterpriseServer.Base.Servers.ProviderInfo? source);
        public static partial TalleRex.Core.WebPortal.Dto.Settings.Servers.SystemLogEntryUi? ToSystemLogEntryUi(this TalleRex.Providers.Base.Common.SystemLogEntry? source);
        public static partial TalleRex.Core.WebPortal.Dto.Settings.Servers.SystemProcessesEntryUi? ToSystemProcessesEntryUi(this TalleRex.Providers.Base.Common.SystemProcess? source);
        public static partial TalleRex.Core.WebPortal.Dto.Settings.Servers.RemoteDesktopSessionUi? ToRemoteDesktopSessionUi(this TalleRex.Providers.Base.Common.TerminalSession? source);

		
		/// <summary>
		/// The string RecordType is skipped here because the public wrapper below parses it into
		/// the UI enum.
		/// </summary>
		[MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Servers.GlobalDnsRecord.RecordType))]
		private static partial TalleRex.Core.WebPortal.Dto.Server.GlobalDnsRecordUi? ToGlobalDnsRecordUiCore(this TalleRex.EnterpriseServer.Base.Servers.GlobalDnsRecord? source);
        
		public static TalleRex.Core.WebPortal.Dto.Server.GlobalDnsRecordUi? ToGlobalDnsRecordUi(this TalleRex.EnterpriseServer.Base.Servers.GlobalDnsRecord? source)
		{
			// The early return keeps the core call's result non-null, so setting RecordType on it
			// cannot dereference null.
			if (source is null) return null;			
			var result = ToGlobalDnsRecordUiCore(source);
			// Enum.Parse is case-sensitive and throws on null or on a name that matches no member,
			// and the call runs inside Safe. A digit string such as "5" parses to the value 5 even
			// when no member has that value.
			result.RecordType = Safe(() => (TalleRex.Core.WebPortal.Dto.Domain.DnsRecordType)Enum.Parse(typeof(TalleRex.Core.WebPortal.Dto.Domain.DnsRecordType), source.RecordType));
			return result;
		}
		
		
		/// <summary>
		/// The enum RecordType is skipped here and written back as text by the wrapper below.
		/// </summary>
		[MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Server.GlobalDnsRecordUi.RecordType))]
		private static partial TalleRex.EnterpriseServer.Base.Servers.GlobalDnsRecord? ToGlobalDnsRecordCore(this TalleRex.Core.WebPortal.Dto.Server.GlobalDnsRecordUi? source);
        
		public static TalleRex.EnterpriseServer.Base.Servers.GlobalDnsRecord? ToGlobalDnsRecord(this TalleRex.Core.WebPortal.Dto.Server.GlobalDnsRecordUi? source)
		{
			if (source is null) return null;			
			var result = ToGlobalDnsRecordCore(source);
			// The null-conditional keeps a missing type as null rather than the text "null". An
			// enum value with no named member becomes its digits, such as "5", which the parse in
			// ToGlobalDnsRecordUi accepts again.
			result.RecordType = Safe(() => source.RecordType?.ToString());
			return result;
		}
        /// <summary>
        /// Maps between the virtual server list row and ServerInfo in both directions; the reverse
        /// is the ToServerInfo overload on the next line.
        /// </summary>
        public static partial TalleRex.Core.WebPortal.Dto.Settings.VirtualServers.VirtualServerInfoEntryUi? ToVirtualServerInfoEntryUi(this TalleRex.EnterpriseServer.Base.Servers.ServerInfo? source);
        public static partial TalleRex.EnterpriseServer.Base.Servers.ServerInfo? ToServerInfo(this TalleRex.Core.WebPortal.Dto.Settings.VirtualServers.VirtualServerInfoEntryUi? source);
        
		/// <summary>
		/// ServerInfo is shared by the add-server form and the virtual server row, so ToServerInfo
		/// has an overload for each source type and the compiler picks one by argument type.
		/// </summary>
		public static partial TalleRex.Core.WebPortal.Dto.Settings.Servers.AddServerEntryUi? ToAddServerEntryUi(this TalleRex.EnterpriseServer.Base.Servers.ServerInfo? source);

        public static partial TalleRex.EnterpriseServer.Base.Servers.ServerInfo? ToServerInfo(this TalleRex.Core.WebPortal.Dto.Settings.Servers.AddServerEntryUi? source);

        /// <summary>
        /// The grouped row's child Items are not copied into VirtualGroupInfo, so only the group's
        /// own fields travel back.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.VirtualServers.GroupedVirtualServicesEntryUi.Items))]
        public static partial TalleRex.EnterpriseServer.Base.Servers.VirtualGroupInfo? ToVirtualGroupInfo(this TalleRex.Core.WebPortal.Dto.Settings.VirtualServers.GroupedVirtualServicesEntryUi? source);

        /// <summary>
        /// ResourceGroup is not copied into the UI row.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Servers.ServiceInfo.ResourceGroup))]
        public static partial TalleRex.Core.WebPortal.Dto.Settings.Servers.ServiceInfoEntryUi? ToServiceInfoEntryUi(this TalleRex.EnterpriseServer.Base.Servers.ServiceInfo? source);
        public static partial TalleRex.EnterpriseServer.Base.Servers.ServiceInfo? ToServiceInfo(this TalleRex.Core.WebPortal.Dto.Settings.Servers.ServiceInfoEntryUi? source);

		/// <summary>
		/// "Item" is the name C# gives a default indexer, so this keeps the generator from treating
		/// the FtpSite indexer as a property to map.
		/// </summary>
		[MapperIgnoreSource("Item")]
		private static partial TalleRex.Core.WebPortal.Dto.Settings.Servers.FtpSiteEntryUi? ToFtpSiteEntryUiCore(this TalleRex.Providers.Base.FTP.FtpSite? source);

        public static TalleRex.Core.WebPortal.Dto.Settings.Servers.FtpSiteEntryUi? ToFtpSiteEntryUi(this TalleRex.Providers.Base.FTP.FtpSite? source)
		{
			if(source is null) return null;
			var result = ToFtpSiteEntryUiCore(source);
			// The isolation mode is read through the FtpSite indexer by key, because the core
			// mapping skips the indexer.
			result.UserIsolationMode = Safe(() => source["UserIsolationMode"]);
			return result;
		}

        /// <summary>
        /// These form fields are left out of the generated ServiceInfo, so any of them the caller
        /// needs must be applied separately.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Servers.AddServiceEntryUi.GroupName))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Servers.AddServiceEntryUi.Name))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Servers.AddServiceEntryUi.DisplayName))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Servers.AddServiceEntryUi.ServiceQuotaValue))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Servers.AddServiceEntryUi.SharingSharePoint))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Servers.AddServiceEntryUi.SharingMailFilter))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.Servers.AddServiceEntryUi.SharingMsProjectServer))]
        public static partial TalleRex.EnterpriseServer.Base.Servers.ServiceInfo? ToServiceInfo(this TalleRex.Core.WebPortal.Dto.Settings.Servers.AddServiceEntryUi? source);

		
		[MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.ACL.AclTestResult.Issues))]
        public static partial TalleRex.Core.WebPortal.Dto.Settings.Servers.AclTestResultEntryUi? ToAclTestResultEntryUi(this TalleRex.Providers.Base.HostedSolution.ACL.AclTestResult? source);
        public static partial TalleRex.Core.WebPortal.Dto.Settings.Servers.ServiceOrganizationEntryUi? ToServiceOrganizationEntryUi(this TalleRex.Providers.Base.HostedSolution.Organization? source);
        
		/// <summary>
		/// Name, Description, ScheduleTypeName, NextRun, PackageName and ServerName are not copied
		/// into the schedule row, so the row's matching fields, if any, stay at their defaults.
		/// </summary>
		[MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Scheduling.ScheduleInfo.Name))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Scheduling.ScheduleInfo.Description))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Scheduling.ScheduleInfo.ScheduleTypeName))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Scheduling.ScheduleInfo.NextRun))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Scheduling.ScheduleInfo.PackageName))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.Scheduling.ScheduleInfo.ServerName))]
        public static partial TalleRex.Core.WebPortal.Dto.Settings.Servers.ScheduleInfoEntryUi? ToScheduleInfoEntryUi(this TalleRex.EnterpriseServer.Base.Scheduling.ScheduleInfo? source);

        /// <summary>
        /// Mapperly can use this private method for DateTimeOffset-to-DateTime property pairs in
        /// the generated mappings. It drops the offset and keeps the clock time, so 10:00 +02:00
        /// becomes 10:00 with Kind Unspecified.
        /// </summary>
        private static DateTime ToScheduleDateTime(DateTimeOffset value) => value.DateTime;

        public static partial TalleRex.Core.WebPortal.Dto.Settings.Servers.PartnerPasswordExpiryInfoEntryUi? ToPartnerPasswordExpiryInfoEntryUi(this TalleRex.Providers.Base.MicrosoftOnlineServices.MsolUserPasswordExpiryInfo? source);

        /// <summary>
        /// The primary group, URL, password and VirtualServer values of the add form are not
        /// written into ServerInfo by this mapping.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.VirtualServers.AddVirtualServerEntryUi.PrimaryGroupId))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.VirtualServers.AddVirtualServerEntryUi.ServerUrl))]
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.VirtualServers.AddVirtualServerEntryUi.Password))]
		[MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.VirtualServers.AddVirtualServerEntryUi.VirtualServer))]
        public static partial TalleRex.EnterpriseServer.Base.Servers.ServerInfo? ToServerInfo(this TalleRex.Core.WebPortal.Dto.Settings.VirtualServers.AddVirtualServerEntryUi? source);
        /// <summary>
        /// This method and the next convert a PAM shadow group in both directions; the
        /// enterprise-server type spells the abbreviation PAM, and the UI type spells it Pam.
        /// </summary>
        public static partial TalleRex.EnterpriseServer.Base.Servers.ServicePAMShadowGroup? ToServicePAMShadowGroup(this TalleRex.Core.WebPortal.Dto.Settings.Servers.ServiceSettings.ServicePamShadowGroupEntryUi? source);
        public static partial TalleRex.Core.WebPortal.Dto.Settings.Servers.ServiceSettings.ServicePamShadowGroupEntryUi? ToServicePamShadowGroupEntryUi(this TalleRex.EnterpriseServer.Base.Servers.ServicePAMShadowGroup? source);
        /// <summary>
        /// The reverse direction is ToRdsCertificate below.
        /// </summary>
        public static partial TalleRex.Core.WebPortal.Dto.Settings.Servers.CertificateEntryUi? ToCertificateEntryUi(this TalleRex.Providers.Base.RemoteDesktopServices.RdsCertificate? source);

        
        // ExpiryDate is the display text of ToCertificateEntryUi; an uploaded certificate has none
        [MapperIgnoreTarget(nameof(TalleRex.Providers.Base.RemoteDesktopServices.RdsCertificate.ExpiryDate))]
        public static partial TalleRex.Providers.Base.RemoteDesktopServices.RdsCertificate? ToRdsCertificate(this TalleRex.Core.WebPortal.Dto.Settings.Servers.CertificateEntryUi? source);

        /// <summary>
        /// Copies the web-layer server connection instance into the UI entry used to show
        /// connection details.
        /// </summary>
        public static partial TalleRex.Core.WebPortal.Dto.Settings.Servers.ServerConnectionInfoEntryUi? ToServerConnectionInfoEntryUi(this TalleRex.Base.Core.Web.ServerConnectionInfoInstance? source);
        public static partial TalleRex.Core.WebPortal.Dto.Server.DomainsWidgetInfoUi? ToDomainsWidgetInfoUi(this TalleRex.EnterpriseServer.Base.Servers.DomainsWidgetInfo? source);

    }
}
