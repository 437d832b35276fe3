namespace TalleRex.Providers.Base.HostedSolution.Journaling;

public enum JournalingRuleScope
{
    Global,
    Internal,
    External
}
