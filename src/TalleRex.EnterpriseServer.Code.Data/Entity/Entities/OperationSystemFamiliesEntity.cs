/*
 * Describes version families of an operating system in OperationSystemFamilies, each with a major
 * number, a display version and optional end-of-servicing dates. Each family links to
 * OperationSystemsEntity through the required OperationSystemId.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
  [Table("OperationSystemFamilies")]
  public class OperationSystemFamiliesEntity
  {

    [Key]
    public int Id { get; set; }

    public int OperationSystemId { get; set; }

    public int Major { get; set; }

    [StringLength(32)]
    public string DisplayVersion { get; set; }

    /// <summary>
    /// The date columns keep only the calendar date, so any time of day is dropped on save.
    /// </summary>
    [Column(TypeName = "date")]
    public DateTime? EndOfServicingConsumer { get; set; }

    [Column(TypeName = "date")]
    public DateTime? EndOfServicingEnterprise { get; set; }

    [Column(TypeName = "date")]
    public DateTime? EndOfServicingLtsc { get; set; }

    [ForeignKey("OperationSystemId")]
    [InverseProperty("Families")]
    public virtual OperationSystemsEntity OperationSystem { get; set; }
  }
}
