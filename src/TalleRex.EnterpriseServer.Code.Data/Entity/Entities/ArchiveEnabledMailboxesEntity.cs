/*
 * Keeps one row per OrgItemId, holding a Mailboxes string with no length limit and a LastSync time
 * that keeps its UTC offset.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("ArchiveEnabledMailboxes")]
public class ArchiveEnabledMailboxesEntity
{
    [Key]
    public int OrgItemId { get; set; }

    public string Mailboxes { get; set; }

    public DateTimeOffset LastSync { get; set; }
}
