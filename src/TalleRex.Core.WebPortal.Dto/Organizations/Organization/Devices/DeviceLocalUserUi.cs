/*
 * Holds the full record of one local user on a device: account flags, login and password dates,
 * and write-only password fields.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public class DeviceLocalUserUi
{
    public Guid Id { get; set; }
    public string Caption { get; set; }
    public string Name { get; set; }
    public string Domain { get; set; }
    public string FullName { get; set; }
    public string Description { get; set; }
    public bool PasswordExpired { get; set; }
    public bool UseCannotChangePassword { get; set; }
    public bool PasswordNeverExpires { get; set; }
    public bool Disabled { get; set; }
    public bool Lockout { get; set; }
    /// <summary>
    /// LastLogin and LastPasswordSet are nullable, while LastUpdate is not and reads as
    /// DateTime.MinValue if never assigned.
    /// </summary>
    public DateTime? LastLogin { get; set; }
    public DateTime? LastPasswordSet { get; set; }
    public DateTime LastUpdate { get; set; }
    public string Status { get; set; }

    /// <summary>
    /// Password and ConfirmPassword both carry WriteOnlySecret; nothing in this class checks that
    /// the two match.
    /// </summary>
    [WriteOnlySecret]
    public string Password { get; set; }
    [WriteOnlySecret]
    public string ConfirmPassword { get; set; }

    public bool LocalAccount { get; set; }
    public bool IsOnline { get; set; }
}
