/*
 * Extends the user table row with login, two-factor, role, account-linking and PamPimPermissions
 * details plus self-assessment tracking fields.
 */
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using System;

namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class PeerRow : UserTableRow
	  {
		    public DateTime? LastLoginDate { get; set; }
		    public TwoFactorProviderUi TwoFactorProvider { get; set; }
		    public UserLoginStatusUi LoginStatusId { get; set; }
		    public int? ThumbnailFileId { get; set; }
		    public int PeerRoleId { get; set; }
		    public string PeerRoleName { get; set; }
		    public bool IsOrgUserLinked { get; set; }
		    public bool IsExternalAccountLinked { get; set; }
		    public string? PamPimPermissions { get; set; }
		    /// <summary>
		    /// The self-assessment fields are set independently; nothing here derives
		    /// IsSelfAssessmentOverdue or SelfAssessmentDaysOverdue from LastSelfAssessmentDate, so
		    /// whoever fills the row must keep them consistent.
		    /// </summary>
		    public DateTime? LastSelfAssessmentDate { get; set; }
		    public bool IsSelfAssessmentTracked { get; set; }
		    public bool IsSelfAssessmentOverdue { get; set; }
		    public int? SelfAssessmentDaysOverdue { get; set; }
	  }
}
