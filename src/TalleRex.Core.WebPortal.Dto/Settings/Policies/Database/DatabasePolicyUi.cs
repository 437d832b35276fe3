namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Database;
/// <summary>
/// class for database policies 
/// </summary>
public class DatabasePolicyUi : PolicyUiBase
{
    /// <summary>
    /// Naming rules for databases and database users, plus the user password rules; each starts as
    /// a new instance.
    /// </summary>
    public UsernamePolicyUi DatabaseNamePolicy { get; set; } = new();

    public UsernamePolicyUi UserNamePolicy { get; set; } = new();

    /// <summary>
    /// Password rules for database users.
    /// </summary>
    public PasswordPolicyExtendedUi UserPasswordPolicy { get; set; } = new();

    /// <summary>
    /// Gets or sets a value indicating whether [save backup to disk].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [save backup to disk]; otherwise, <c>false</c>.
    /// </value>
    public bool SaveBackupToDisk { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [allow website app pool users as database users].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [allow website app pool users as database users]; otherwise, <c>false</c>.
    /// </value>
    public bool AllowWebsiteAppPoolUsersAsDatabaseUsers { get; set; }
}
