namespace TalleRex.Providers.Base.Virtualization;

/// <summary>
/// State of a host job (values as the host's job states).
/// </summary>
public enum ConcreteJobState
{
    Completed = 7
}
