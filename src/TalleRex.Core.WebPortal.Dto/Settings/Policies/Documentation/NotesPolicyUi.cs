namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
/// <summary>
/// class for notes policy 
/// </summary>
public class NotesPolicyUi : PolicyUiBase
{
    /// <summary>
    /// Off by default, so notes must be turned on explicitly.
    /// </summary>
    public bool NotesEnabled { get; set; } = false;
    public string DataCrossTenant { get; set; }
    public string Authorization { get; set; }
}
