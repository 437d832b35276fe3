/*
 * Defines named service levels in OrganizationServiceLevels, each a set of on/off switches plus a
 * default marker. Every flag is a required bit column, and a new instance starts with all of them
 * false.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
  [Table("OrganizationServiceLevels")]
  public class OrganizationServiceLevelsEntity
  {
    
    [Key]
    public int Id { get; set; }

    [StringLength(255)]
    public string Name { get; set; }

    /// <summary>
    /// Description has no StringLength, so it maps to an unbounded string column, unlike the
    /// 255-character Name.
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// IsDefault has no index or unique constraint in this mapping, so any number of rows may carry
    /// it.
    /// </summary>
    public bool IsDefault { get; set; }

    public bool CwTicketIncidentsEnabled { get; set; }

    public bool CwTicketRecsHighEnabled { get; set; }

    public bool CwTicketRecsMediumEnabled { get; set; }

    public bool CwTicketRecsLowEnabled { get; set; }

    public bool CwTicketRiskyUsersEnabled { get; set; }

    public bool CwTicketRiskySignInsEnabled { get; set; }

    public bool CwTicketRiskDetectionsEnabled { get; set; }

    public bool CwTicketAppleCertsEnabled { get; set; }

    public bool CwTicketAppleVppTokensEnabled { get; set; }

    public bool CwTicketBaselinePolicyEnabled { get; set; }

    public bool CwTicketBaselineUserConsentEnabled { get; set; }

    public bool CwTicketBaselineStdProtectionEnabled { get; set; }

    public bool CwTicketEmailSecurityAlertsEnabled { get; set; }

    public bool CwTicketDomainsDkimEnabled { get; set; }

    public bool CwTicketGlobalAdminsNoMfaEnabled { get; set; }

    public bool CwTicketIntuneSettingsEnabled { get; set; }

    public bool CwSyncContactsEnabled { get; set; }
  }
}
