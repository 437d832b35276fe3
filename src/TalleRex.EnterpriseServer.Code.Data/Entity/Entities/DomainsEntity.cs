/*
 * Maps one row of the Domains table for EF Core. It holds scalar columns for the domain's flags
 * and dates, one required link and three optional links to other tables, and collections of
 * dependent rows that point back to it. The Index attributes add two non-unique indexes, one on
 * DomainName and one on PackageID. The InverseProperty attributes pair each navigation with its
 * counterpart on the other entity, so a rename on either side must be made on both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
	[Index("DomainName", Name = "IX_Domains_DomainName")]
	[Index("PackageID", Name = "IX_Domains_PackageID")]
	[Table("Domains")]
	public partial class DomainsEntity
	{
		/// <summary>
		/// Single-column int primary key; by EF Core convention the database generates it on
		/// insert, so a new instance keeps zero here until it is saved.
		/// </summary>
		[Key]
		public int DomainID { get; set; }
		/// <summary>
		/// Non-nullable, so the Package relationship is required and every domain row must
		/// reference an existing package.
		/// </summary>
		public int PackageID { get; set; }
		/// <summary>
		/// Nullable foreign keys such as this one, WebSiteID and MailDomainID make their
		/// relationships optional; a null value leaves the matching navigation null.
		/// </summary>
		public int? ZoneItemID { get; set; }
		[StringLength(100)]
		public string DomainName { get; set; }
		public bool HostingAllowed { get; set; }
		public int? WebSiteID { get; set; }
		public int? MailDomainID { get; set; }
		public bool IsSubDomain { get; set; }
		public bool IsInstantAlias { get; set; }
		public bool IsDomainPointer { get; set; }
		/// <summary>
		/// DomainItemID and InstantAliasId are plain columns with no navigation declared in this
		/// class.
		/// </summary>
		public int? DomainItemID { get; set; }
		[Column(TypeName = "datetime")]
		public DateTime? CreationDate { get; set; }
		[Column(TypeName = "datetime")]
		public DateTime? ExpirationDate { get; set; }
		[Column(TypeName = "datetime")]
		public DateTime? LastUpdateDate { get; set; }
		public string RegistrarName { get; set; }
		public bool IsDisableExpirationNotifications { get; set; }
		[Column(TypeName = "datetime")]
		public DateTime? WhoisLastRefreshedDate { get; set; }
		public bool IsUseForInstanceAliasHostnames { get; set; }
		public int? InstantAliasId { get; set; }
		public bool AllowHypervHostnames { get; set; }
		public bool AllowHypervForAllCustomers { get; set; }
		public int Status { get; set; }
		public bool CwDisableTicketCreationDkimDnsMissing { get; set; }
		public bool CwDisableTicketCreationSpfDnsMissing { get; set; }
		public bool CwDisableTicketCreationDmarcDnsMissing { get; set; }
		public bool CwDisableTicketCreationDkimSignatureNotConfigured { get; set; }
		public bool ExcludeDomainFromDmarcAutoCorrection { get; set; }
		public bool CwDisableTicketCreationDmarcRecordIsNonCompliant { get; set; }

		/// <summary>
		/// MailDomain, WebSite and ZoneItem all target ServiceItemsEntity through different
		/// columns. The distinct InverseProperty names keep EF Core from merging the three
		/// relationships, so renaming one also needs the matching collection renamed on
		/// ServiceItemsEntity.
		/// </summary>
		[ForeignKey("MailDomainID")]
		[InverseProperty("DomainsMailDomain")]
		public virtual ServiceItemsEntity MailDomain { get; set; }
		[ForeignKey("PackageID")]
		[InverseProperty("Domains")]
		public virtual PackagesEntity Package { get; set; }
		[ForeignKey("WebSiteID")]
		[InverseProperty("DomainsWebSite")]
		public virtual ServiceItemsEntity WebSite { get; set; }
		[ForeignKey("ZoneItemID")]
		[InverseProperty("DomainsZoneItem")]
		public virtual ServiceItemsEntity ZoneItem { get; set; }
		/// <summary>
		/// Each collection starts as an empty list, so code can add to it or iterate it on a new
		/// instance without a null check.
		/// </summary>
		[InverseProperty("Domain")]
		public virtual ICollection<ConnectWiseDomainDkimSignatureEntity> ConnectWiseDomainDkimSignature { get; set; } = new List<ConnectWiseDomainDkimSignatureEntity>();
		[InverseProperty("Domain")]
		public virtual ICollection<ConnectWiseDomainEmailSecurityConfigurationEntity> ConnectWiseDomainEmailSecurityConfiguration { get; set; } = new List<ConnectWiseDomainEmailSecurityConfigurationEntity>();
		[InverseProperty("Domain")]
		public virtual ICollection<ConnectWiseDomainIncorrectDnsServersEntity> ConnectWiseDomainIncorrectDnsServers { get; set; } = new List<ConnectWiseDomainIncorrectDnsServersEntity>();
		[InverseProperty("Domain")]
		public virtual ICollection<ConnectWiseDomainNonCompliantDmarcRecordsEntity> ConnectWiseDomainNonCompliantDmarcRecords { get; set; } = new List<ConnectWiseDomainNonCompliantDmarcRecordsEntity>();
		[InverseProperty("Domain")]
		public virtual ICollection<ConnectWiseDomainRecordsDoesNotExistEntity> ConnectWiseDomainRecordsDoesNotExist { get; set; } = new List<ConnectWiseDomainRecordsDoesNotExistEntity>();
		[InverseProperty("Domain")]
		public virtual ICollection<DomainDnsRecordsEntity> DomainDnsRecords { get; set; } = new List<DomainDnsRecordsEntity>();
		[InverseProperty("CynedexDomain")]
		public virtual ICollection<DomainRegistrarDomainsEntity> DomainRegistrarDomains { get; set; } = new List<DomainRegistrarDomainsEntity>();
		[InverseProperty("Domain")]
		public virtual ICollection<DomainsAccessTokensEntity> DomainsAccessTokens { get; set; } = new List<DomainsAccessTokensEntity>();
		[InverseProperty("Domain")]
		public virtual ICollection<SenderBasedRoutingDomainsEntity> SenderBasedRoutingDomains { get; set; } = new List<SenderBasedRoutingDomainsEntity>();
	}
}
