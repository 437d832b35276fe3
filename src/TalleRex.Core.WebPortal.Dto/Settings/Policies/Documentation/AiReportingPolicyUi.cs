/*
 * Settings for AI reporting: a feature flag that starts off, a choice to reuse an existing blob
 * storage connection string (default true), an optional replacement string marked WriteOnlySecret,
 * and a user type string.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;

/// <summary>
/// AI reporting policy.
/// </summary>
public class AiReportingPolicyUi : PolicyUiBase
{
    public bool AiReportingEnabled { get; set; } = false;

    public bool UseExistingBlobStorageConnectionString { get; set; } = true;

    [WriteOnlySecret]
    public string? BlobStorageConnectionString { get; set; }
    public string? UserType { get; set; }
}
