/*
 * Holds the general portal policy as settable properties with no logic. The initialisers show the
 * audit archive page, keep the stored breached-password connection string and create a new
 * password policy; everything else starts at its type default. The using directive brings in the
 * WriteOnlySecret attribute, and the PFX values are carried as nullable strings.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

/// <summary>
/// General portal policy: sessions, audit page, breached-password database and reminders.
/// </summary>
public class TalleRexPolicyUi : PolicyUiBase
{
	/// <summary>
	/// Plain int with no initialiser, so a new instance starts at 0.
	/// </summary>
	public int SessionLimit { get; set; }

	/// <summary>
	/// True by default, so a new policy shows the archive page unless turned off.
	/// </summary>
	public bool ShowAuditLogArchivePage { get; set; } = true;

	public bool PwnedDbEnabled { get; set; }

	/// <summary>
	/// Defaults to keeping the stored connection string, which is write-only.
	/// </summary>
	public bool UseExistingPwnedDbConnectionString { get; set; } = true;

	/// <summary>
	/// The only property here marked with this attribute.
	/// </summary>
	[WriteOnlySecret]
	public string? PwnedDbConnectionString { get; set; }

	public bool MaximumNumberOfPasswordResetRemindersEnabled { get; set; }

	/// <summary>
	/// Nullable; paired with the enabled flag above.
	/// </summary>
	public int? MaximumNumberOfPasswordResetReminders { get; set; }

	public bool AllowOnlyOneOrgPerSpace { get; set; }

	public PasswordPolicyExtendedUi PasswordPolicy { get; set; } = new();
	public string? Banner { get; set; }
	public string? FileSharingURL { get; set; }
	public string? SyncCustomerRenamingOverride { get; set; }
	public string? AddressForSalesinformation { get; set; }
	public string? PFXCertSHA1 { get; set; }
	public string? PFXEncryptionKey { get; set; }
	public string? PFXFileContentEncoded { get; set; }
	public string? WebPortalPFXBinaryData { get; set; }
	public string? WebPortalPFXPassword { get; set; }
	public string? WHMCSEnterpriseProduct { get; set; }
	/// <summary>
	/// The only date value here; nullable, so it stays null unless set.
	/// </summary>
	public DateTime? PFXCreatedDate { get; set; }
	public string? StaticContentLocation { get; set; }
	/// <summary>
	/// PolicySafeBrowsingEnabled and UsePolicySafeBrowsing are separate flags, and this class links
	/// them in no way.
	/// </summary>
	public bool PolicySafeBrowsingEnabled { get; set; }
	public string? PolicySafeDNS { get; set; }
	public bool UsePolicySafeBrowsing { get; set; }
	public string? RootCertificate { get; set; }
	public string? SyncCustomerRenaming { get; set; }
	public string? WebPortalPort { get; set; }
	public string? BaseUrl { get; set; }
}
