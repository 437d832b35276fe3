/*
 * Editable file text with its encoding name; both start as empty strings, never null.
 */
namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

public class FileEditContentUi
{
    public string Encoding { get; set; } = string.Empty;
    public string Content { get; set; } = string.Empty;
}
