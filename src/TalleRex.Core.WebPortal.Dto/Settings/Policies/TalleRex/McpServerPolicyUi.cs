/*
 * Holds an on/off switch and a server list that starts empty, not null.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class McpServerPolicyUi : PolicyUiBase
{
    public bool Enabled { get; set; }
    public List<McpServerItemUi> Servers { get; set; } = new List<McpServerItemUi>();
}
