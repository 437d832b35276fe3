/*
 * Holds one ignore rule as a name paired with a regular-expression pattern.
 */
namespace TalleRex.WebDav.Core.Config.WebConfigSections.Core;

public class FileToIgnore
{
    public string Name { get; set; }

    public string Regex { get; set; }
}
