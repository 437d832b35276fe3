using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

/// <summary>
/// Data transfer used for the API project
/// </summary>
public class AgreementPolicyUi : PolicyUiBase
{
    /// <summary>
    /// Gets or sets the limit of show.
    /// </summary>
    /// <value>The limit of show.</value>
    public int LimitOfShow { get; set; }

    /// <summary>
    /// Gets or sets the limit of show time.
    /// </summary>
    /// <value>
    /// The limit of show time.
    /// </value>
    public int LimitOfShowTime { get; set; }

    /// <summary>
    /// Gets or sets the agreement message.
    /// </summary>
    /// <value>The agreement message.</value>
    public string? AgreementMessage { get; set; }

    /// <summary>
    /// Gets or sets the thank you message.
    /// </summary>
    /// <value>The thank you message.</value>
    public string? ThankYouMessage { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether send an acceptance email to admin.
    /// </summary>
    /// <value>
    ///   <c>true</c> if send acceptance to admin; otherwise, <c>false</c>.
    /// </value>
    public bool SendAcceptanceToAdmin { get; set; }

    /// <summary>
    /// Gets or sets the name of the user agreement file.
    /// </summary>
    /// <value>
    /// The name of the user agreement file.
    /// </value>
    public string? UserAgreementFileName { get; set; }

    /// <summary>
    /// Gets or sets the user agreement data.
    /// </summary>
    /// <value>
    /// The user agreement data.
    /// </value>
    public byte[]? UserAgreementData { get; set; }

    /// <summary>
    /// Gets or sets the minimum signatures date.
    /// </summary>
    /// <value>
    /// The minimum signatures date.
    /// </value>
    public DateTime? MinimumSignaturesDate { get; set; }
}
