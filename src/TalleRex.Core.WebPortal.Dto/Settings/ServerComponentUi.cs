/*
 * One server component with its name, description, URL, full name and an IsAzure flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class ServerComponentUi
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string Url { get; set; }
    public bool IsAzure { get; set; }
    public string FullName { get; set; }
}
