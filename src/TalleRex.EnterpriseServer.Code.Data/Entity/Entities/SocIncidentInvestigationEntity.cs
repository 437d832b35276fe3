/*
 * Maps SocIncidentInvestigation rows, each storing investigation text and its author for one pair
 * of ItemId and CwTicketId.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("SocIncidentInvestigation")]
[Index("ItemId", "CwTicketId", Name = "UX_SocIncidentInvestigation_Item_Ticket", IsUnique = true)]
public class SocIncidentInvestigationEntity
{
    [Key]
    public int Id { get; set; }

    public int ItemId { get; set; }

    public int CwTicketId { get; set; }

    public string Investigation { get; set; }

    [StringLength(256)]
    public string WrittenBy { get; set; }

    public DateTime CreatedDateUtc { get; set; }

    public DateTime UpdatedDateUtc { get; set; }
}
