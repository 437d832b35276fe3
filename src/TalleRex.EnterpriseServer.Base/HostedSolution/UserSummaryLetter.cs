namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// The summary letters of an organization user: the account summary, the welcome mail and the
/// mail setup instructions.
/// </summary>
public class UserSummaryLetter
{
    public string Letter { get; set; }
    public string WelcomeUserEmail { get; set; }
    public string EmailSetupInstructions { get; set; }
}
