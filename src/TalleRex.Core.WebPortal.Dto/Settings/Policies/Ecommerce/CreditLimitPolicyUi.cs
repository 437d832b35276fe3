namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Ecommerce;

/// <summary>
/// Data transfer used for the API project
/// </summary>
public class CreditLimitPolicyUi : PolicyUiBase
{
    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="CreditLimitPolicyUi"/> is enabled.
    /// </summary>
    /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
    public bool Enabled { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [domain registrar in test mode].
    /// </summary>
    /// <value><c>true</c> if [domain registrar in test mode]; otherwise, <c>false</c>.</value>
    public bool DomainRegistrarInTestMode { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [use test environment].
    /// </summary>
    /// <value><c>true</c> if [use test environment]; otherwise, <c>false</c>.</value>
    public bool UseTestEnvironment { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [automatically suspend subscriptions].
    /// </summary>
    /// <value><c>true</c> if [automatically suspend subscriptions]; otherwise, <c>false</c>.</value>
    public bool AutomaticallySuspendSubscriptions { get; set; }

    /// <summary>
    /// Gets or sets the credit limit.
    /// </summary>
    /// <value>The credit limit.</value>
    public decimal CreditLimit { get; set; }

    /// <summary>
    /// Gets or sets the invoice terms.
    /// </summary>
    /// <value>The invoice terms.</value>
    public int InvoiceTerms { get; set; }
}
