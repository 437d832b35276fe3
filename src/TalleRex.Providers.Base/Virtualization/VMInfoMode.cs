namespace TalleRex.Providers.Base.Virtualization;

/// <summary>
/// What a virtual machine query reads besides the summary; flags combine.
/// </summary>
[Flags]
public enum VMInfoMode
{
    Summary = 0,
    WithHeartbeat = 1,
    WithAdapters = 2,
    WithDisks = 4,
    WithDvd = 8,
    WithMemory = 16,
    WithFirmware = 32,
    Full = WithHeartbeat | WithAdapters | WithDisks | WithDvd | WithMemory | WithFirmware
}
