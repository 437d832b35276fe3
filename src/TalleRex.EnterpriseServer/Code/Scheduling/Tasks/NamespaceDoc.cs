namespace TalleRex.EnterpriseServer.Code.Scheduling.Tasks;

/// <summary>
/// The scheduled tasks of the Enterprise Server. esExchangeServer imports this namespace; none of
/// its types are used by the code in hand yet (Sandcastle namespace summary).
/// </summary>
[global::System.Runtime.CompilerServices.CompilerGenerated]
internal class NamespaceDoc
{
}
