/*
 * Photos settings: a feature flag that starts off, blob storage connection options, an access
 * period, and cross-tenant and authorization strings.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
/// <summary>
/// class for photos policies 
/// </summary>
public class PhotosPolicyUi : PolicyUiBase
{
    public bool PhotosEnabled { get; set; } = false;

    /// <summary>
    /// Defaults to true. The optional connection string below is marked WriteOnlySecret.
    /// </summary>
    public bool UseExistingBlobStorageConnectionString { get; set; } = true;

    [WriteOnlySecret]
    public string? BlobStorageConnectionString { get; set; }

    public DocAccessPeriod AvailableHours { get; set; }
    public string? DataCrossTenant { get; set; }
    public string? Authorization { get; set; }
}
