namespace TalleRex.EnterpriseServer.Base.Auth;

public class ReissueRestoreCodeResult
{
    public bool IsLastAttempt { get; set; }
    public bool IsValid { get; set; }
    public string? NewCode { get; set; }
}
