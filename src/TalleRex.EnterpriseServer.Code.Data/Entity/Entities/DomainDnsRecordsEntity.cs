/*
 * Entity Framework Core entity for a DNS record value seen for a domain, with its record type, DNS
 * server and date.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("DomainDnsRecords")]
public class DomainDnsRecordsEntity
{
    [Key]
    public int ID { get; set; }

    public int DomainID { get; set; }

    /// <summary>
    /// Plain int with no enum mapping here.
    /// </summary>
    public int RecordType { get; set; }

    [StringLength(255)]
    public string DnsServer { get; set; }

    [StringLength(255)]
    public string Value { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? Date { get; set; }

    /// <summary>
    /// DomainID is the foreign key to DomainsEntity, whose inverse collection is DomainDnsRecords.
    /// </summary>
    [ForeignKey("DomainID")]
    [InverseProperty("DomainDnsRecords")]
    public virtual DomainsEntity Domain { get; set; }
}
