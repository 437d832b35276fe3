/*
 * Describes a mail domain in a package: name and enablement, special accounts, service ports,
 * hourly limits, size and count caps, sharing and menu flags, DKIM, domain and per-user default
 * limits, and the primary admin's details. The Common namespace supplies the WriteOnlySecret
 * attribute on the admin password. Many toggles are nullable booleans, so null stays distinct from
 * an explicit false.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class MailDomainUi
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public int PackageId { get; set; }
		public string LicenseType { get; set; }
		public string RedirectionHosts { get; set; }
		public string CatchAllAccount { get; set; }
		public string AbuseAccount { get; set; }
		public bool RedirectionActive { get; set; }
		public bool Enabled { get; set; }
		public string PostmasterAccount { get; set; }
		public int MaxPopRetrievalAccounts { get; set; }
		public bool? ShowDomainReports { get; set; }
		public bool? EnablePopRetreival { get; set; }
		public bool? EnableCatchAlls { get; set; }
		/// <summary>
		/// 143, 110 and 25 are the standard IMAP, POP3 and SMTP ports, so a new instance carries
		/// those unless a caller overrides them.
		/// </summary>
		public int ImapPort { get; set; } = 143;
		public int PopPort { get; set; } = 110;
		public int SmtpPort { get; set; } = 25;
		/// <summary>
		/// Each hourly limit pairs a nullable amount with a nullable enabled flag; for example
		/// MessagesPerHour 500 with MessagesPerHourEnabled true, while null leaves both unset.
		/// </summary>
		public int? MessagesPerHour { get; set; }
		public bool? MessagesPerHourEnabled { get; set; }
		public int? BandwidthPerHour { get; set; }
		public bool? BandwidthPerHourEnabled { get; set; }
		public int? BouncesReceivedPerHour { get; set; }
		public bool? BouncesPerHourEnabled { get; set; }
		public int? PopRetreivalAccounts { get; set; }
		public bool? EnableImapRetreival { get; set; }
		public bool? EnableMailSigning { get; set; }
		public bool? EnableEmailReports { get; set; }
		public bool? EnableSyncML { get; set; }
		public string PrimaryDomainAdminUserName { get; set; }

		[WriteOnlySecret]
		public string PrimaryDomainAdminPassword { get; set; }
		public string PrimaryDomainAdminFirstName { get; set; }
		public string PrimaryDomainAdminLastName { get; set; }
		public string ServerIP { get; set; }
		public string Path { get; set; }
		/// <summary>
		/// SmtpPortAlt and LdapPort have no initializer, so they start at 0, unlike the three ports
		/// above.
		/// </summary>
		public int SmtpPortAlt { get; set; }
		public int LdapPort { get; set; }
		public int MaxAliases { get; set; }
		public int MaxDomainAliases { get; set; }
		public int MaxLists { get; set; }
		public int MaxDomainSizeInMB { get; set; }
		public int MaxDomainUsers { get; set; }
		public int MaxMailboxSizeInMB { get; set; }
		public int MaxMessageSize { get; set; }
		public int MaxRecipients { get; set; }
		public bool RequireSmtpAuthentication { get; set; }
		public bool IsGlobalAddressList { get; set; }
		public bool SharedContacts { get; set; }
		public bool SharedNotes { get; set; }
		public bool SharedCalendars { get; set; }
		public bool SharedFolders { get; set; }
		public bool SharedTasks { get; set; }
		public bool BypassForwardBlackList { get; set; }
		/// <summary>
		/// Starts as an empty array rather than null, so it can be enumerated without a null check.
		/// </summary>
		public string[] BlackList { get; set; } = Array.Empty<string>();
		/// <summary>
		/// Starts as an empty string, while the other strings in this class start null.
		/// </summary>
		public string ListCommandAddress { get; set; } = "";
		public bool ShowsStatsMenu { get; set; }
		public bool ShowSpamMenu { get; set; }
		public bool ShowListMenu { get; set; }
		public bool ShowDomainAliasMenu { get; set; }
		public bool ShowContentFilteringMenu { get; set; }

		// domain limits
		public bool EnableDkim { get; set; }
		/// <summary>
		/// These three flags are independent booleans, and nothing in this class ties them to the
		/// numeric limits beside them.
		/// </summary>
		public bool UseDomainDiskQuota { get; set; }
		public bool UseDomainLimits { get; set; }
		public bool UseUserLimits { get; set; }
		public int MegaByteSendLimit { get; set; }
		public int NumberSendLimit { get; set; }
		public int DefaultUserQuotaInMB { get; set; }

		// default user limits
		public int DefaultUserMaxMessageSizeMegaByte { get; set; }
		/// <summary>
		/// Per-user defaults are plain ints, so an unset value reads as 0.
		/// </summary>
		public int DefaultUserMegaByteSendLimit { get; set; }
		public int DefaultUserNumberSendLimit { get; set; }

		/// <summary>
		/// Nullable, so both smart host settings can be left unset rather than false.
		/// </summary>
		public bool? SmartHostEnabled { get; set; }
		public bool? SmartHostAuth { get; set; }

	}
}
