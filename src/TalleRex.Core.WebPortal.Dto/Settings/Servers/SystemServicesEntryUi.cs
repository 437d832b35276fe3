/*
 * Lists a system service by name and string id, with its status and whether it can stop, pause and
 * continue.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Servers;

public class SystemServicesEntryUi
{
    public string Name { get; set; }

    public SystemServiceStatusEntryUi Status { get; set; }

    public bool CanStop { get; set; }

    public bool CanPauseAndContinue { get; set; }

    public string Id { get; set; }
}
