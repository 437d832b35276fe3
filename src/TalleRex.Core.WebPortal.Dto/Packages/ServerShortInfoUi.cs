/*
 * Minimal id and name pair for choosing a server.
 */
namespace TalleRex.Core.WebPortal.Dto.Packages;

public class ServerShortInfoUi
{
    public int ServerId { get; set; }
    public string ServerName { get; set; }
}
