namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineArchiveEnableResult
{
    public bool ArchiveWasAlreadyEnabled { get; set; }
    public bool AutoExpandingArchiveWasAlreadyEnabled { get; set; }
}
