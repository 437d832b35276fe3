/*
 * Holder for a label's identifier, name and parent name, all nullable strings.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

public class AipLabelUi
{
    public string? Id { get; set; }
    public string? Name { get; set; }
    public string? ParentName { get; set; }
}
