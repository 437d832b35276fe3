namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.ExchangePolicies;
/// <summary>
/// class for exchange policies 
/// </summary>
public class ExchangePolicyUi : PolicyUiBase
{
    /// <summary>
    /// Gets or sets the day of week.
    /// </summary>
    /// <value>The day of week.</value>
    public DayOfWeek SendEmptyDistributionListsToCustomerDay { get; set; }

    /// <summary>
    /// Gets or sets the day of week.
    /// </summary>
    /// <value>The day of week.</value>
    public DayOfWeek SendEmptyDistributionListsToGroupManagerDay { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [add manager as member].
    /// </summary>
    /// <value><c>true</c> if [add manager as member]; otherwise, <c>false</c>.</value>
    public bool AddManagerAsMember { get; set; }

    /// <summary>
    /// Gets or sets the mailbox password policy.
    /// </summary>
    /// <value>The mailbox password policy.</value>
    public PasswordPolicyExtendedUi MailboxPasswordPolicy { get; set; } = new();

    /// <summary>
    /// Gets or sets the org identifier policy.
    /// </summary>
    /// <value>The org identifier policy.</value>
    public OrgIdPolicyUi OrgIdPolicy { get; set; } = new();
    /// <summary>
    /// Gets or sets the org policy.
    /// </summary>
    /// <value>The org policy.</value>
    public OrgPolicyUi OrgPolicy { get; set; } = new();
    /// <summary>
    /// Gets or sets the org users archives policy.
    /// </summary>
    /// <value>The org users archives policy.</value>
    public OrgUsersArchivesPolicyUi OrgUsersArchivesPolicy { get; set; } = new();

    /// <summary>
    /// Gets or sets the migration policy.
    /// </summary>
    /// <value>The migration policy.</value>
    public MigrationPolicyUi MigrationPolicy { get; set; } = new();
}
