/*
 * Maps the States table. Each state belongs to one CountriesEntity through CountryID, and the
 * country's States collection is the other side of that link.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("States")]
public class StatesEntity
{
    [Key]
    public int ID { get; set; }

    public int CountryID { get; set; }

    [StringLength(255)]
    public string Name { get; set; }

    [StringLength(255)]
    public string Code { get; set; }

    [ForeignKey("CountryID")]
    [InverseProperty("States")]
    public virtual CountriesEntity Country { get; set; }
}
