/*
 * Reports whether a service is installed, with a message and a success flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Servers;

public class ServiceInstalledResultEntryUi
{
    public bool IsInstalled { get; set; }

    public string Message { get; set; }

    public bool IsSuccess { get; set; }
}
