namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
/// <summary>
/// class for assets policies 
/// </summary>
public class AssetsPolicyUi : PolicyUiBase
{
    /// <summary>
    /// Off by default, so assets must be turned on explicitly.
    /// </summary>
    public bool AssetsEnabled { get; set; } = false;
    public string DataCrossTenant { get; set; }
    public string Authorization { get; set; }
}
