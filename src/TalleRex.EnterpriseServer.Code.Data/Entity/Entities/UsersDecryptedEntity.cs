/*
 * Maps a keyless row shape named UsersDecrypted, combining a user's account, profile, login-state
 * and owner columns into one flat record. Because it is Keyless, EF Core can query it but never
 * tracks its instances, so changes made to them are not written back by SaveChanges.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// Without a key, identity resolution does not apply: two rows with the same UserID come back as
/// separate objects.
/// </summary>
[Keyless]
[Table("UsersDecrypted")]
public class UsersDecryptedEntity
{
    /// <summary>
    /// These ints are not keys or foreign keys in this model; no navigation is declared, so related
    /// rows must be queried separately.
    /// </summary>
    public int UserID { get; set; }

    public int RoleID { get; set; }

    public int StatusID { get; set; }

    /// <summary>
    /// Nullable, so a row with no recorded value comes back as null rather than a default date.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime? StatusChanged { get; set; }

    public int? LoginStatusID { get; set; }

    [StringLength(32)]
    public string SubscriberNumber { get; set; }

    public int? FailedLogins { get; set; }

    public int? OwnerID { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? Created { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? Changed { get; set; }

    /// <summary>
    /// ntext is the legacy unbounded Unicode text type; reading it yields a string with no length
    /// cap from this class.
    /// </summary>
    [Column(TypeName = "ntext")]
    public string Comments { get; set; }

    public bool IsPeer { get; set; }

    [StringLength(50)]
    public string Username { get; set; }

    /// <summary>
    /// Strings with no StringLength attribute, like this one, are unbounded in the model and, under
    /// SQL Server conventions, map to nvarchar(max).
    /// </summary>
    public string Password { get; set; }

    public string FirstName { get; set; }

    public string LastName { get; set; }

    public string Email { get; set; }

    public int? PeerRoleId { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? PasswordChanged { get; set; }

    public string CompanyName { get; set; }

    public string FullName { get; set; }

    public string SecondaryEmail { get; set; }

    public string Address { get; set; }

    public string City { get; set; }

    public string State { get; set; }

    public string Country { get; set; }

    public string Zip { get; set; }

    public string PrimaryPhone { get; set; }

    public string SecondaryPhone { get; set; }

    public string Fax { get; set; }

    public bool? HtmlMail { get; set; }

    public string AdditionalParams { get; set; }

    public bool? PeerAllLocations { get; set; }

    [StringLength(200)]
    public string OneTimePasswordState { get; set; }

    public string TwoFactorToken { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? FailedLoginUtc { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? LoginLockedUtc { get; set; }

    [StringLength(100)]
    public string Salt { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? LastLoginDate { get; set; }

    [StringLength(255)]
    public string TwoFactorProvider { get; set; }

    [StringLength(255)]
    public string ScreenConnectUserName { get; set; }

    [StringLength(255)]
    public string ScreenConnectPassword { get; set; }

    public int? PhotoFileId { get; set; }

    public int? ThumbnailFileId { get; set; }

    [StringLength(50)]
    public string OwnerUsername { get; set; }

    public string OwnerFirstName { get; set; }

    public string OwnerLastName { get; set; }

    public int? OwnerRoleID { get; set; }

    public string OwnerFullName { get; set; }

    public string OwnerEmail { get; set; }

    public int? Expr1 { get; set; }

    public int? PackagesNumber { get; set; }

    public bool? EcommerceEnabled { get; set; }

    /// <summary>
    /// Non-nullable bools must be present in every row; a null in the source column would make
    /// materialization fail, whereas the nullable bools read it as null.
    /// </summary>
    public bool RequireExternalLogin { get; set; }

    public bool NeedApproving { get; set; }

    public string PAMIdentity { get; set; }

    public string ConnectWiseCompanyId { get; set; }

    public bool? HasAuthenticatorOtpSecret { get; set; }

    public bool RequireAuthorizationForSendingPasswords { get; set; }

    public bool UseDocNotesInAI { get; set; }
}
