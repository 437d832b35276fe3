/*
 * Holds a name, an OuPath and a get-only issue list that callers fill in.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Servers;

public class AclTestResultEntryUi
{
    public string Name { get; set; }

    public string OuPath { get; set; }

    public List<AclTestIssues> Issues { get; } = new();
}
