/*
 * Holds one log entry for an archived asset: comment, user name and modification time.
 */
namespace TalleRex.Core.WebPortal.Dto.AssetManager;
public class ArchivedAssetLogsUi
{
    public int Id { get; set; }
    public string? Comment { get; set; }
    public string? Username { get; set; }
    public DateTime ModifiedDate { get; set; }
}
