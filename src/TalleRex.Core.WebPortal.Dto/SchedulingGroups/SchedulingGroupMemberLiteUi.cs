namespace TalleRex.Core.WebPortal.Dto.SchedulingGroups;

/// <summary>
/// Lightweight view of one scheduling group member for lists.
/// </summary>
public class SchedulingGroupMemberLiteUi
{
    //
    // Summary:
    //     * Gets or sets the identifier.
    public string Identifier { get; set; } = string.Empty;
    //
    // Summary:
    //     * Gets or sets the email.
    public string Email { get; set; } = string.Empty;
    //
    // Summary:
    //     * Gets or sets the first name.
    public string FirstName { get; set; } = string.Empty;
    //
    // Summary:
    //     * Gets or sets the last name.
    public string LastName { get; set; } = string.Empty;
    //
    // Summary:
    //     * Gets or sets the distribution factor.
    public double DistributionFactor { get; set; } = 1;

    /// <summary>
    /// Null means no score was supplied, which differs from a score of 0. DistributionFactor above
    /// starts at 1, not 0.
    /// </summary>
    public double? AverageSkillScore { get; set; }
}
