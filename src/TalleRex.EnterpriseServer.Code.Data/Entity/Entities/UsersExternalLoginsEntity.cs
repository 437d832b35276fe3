/*
 * Links a user to an external login identity per login type. UsersEntity lists these rows in its
 * UsersExternalLogins collection.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// The composite key is UserId and Type, so a user holds at most one Identity per Type. A second
/// row with the same pair is rejected.
/// </summary>
[PrimaryKey("UserId", "Type")]
[Table("UsersExternalLogins")]
public class UsersExternalLoginsEntity
{
    [Key]
    public int UserId { get; set; }

    [Key]
    public int Type { get; set; }

    [StringLength(256)]
    public string Identity { get; set; }

    [ForeignKey("UserId")]
    [InverseProperty("UsersExternalLogins")]
    public virtual UsersEntity User { get; set; } = null!;
}
