/*
 * Pairs a drive item name with an array of existing team channel documents, which starts empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.Documents;

public class DriveItemNameModel
{
    public string Name { get; set; } = string.Empty;

    public TeamChannelDocumentUi[] ExistedDocuments { get; set; } = Array.Empty<TeamChannelDocumentUi>();
}
