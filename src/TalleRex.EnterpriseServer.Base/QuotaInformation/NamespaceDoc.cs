namespace TalleRex.EnterpriseServer.Base.QuotaInformation;

/// <summary>
/// Quota information of the Enterprise Server models. esExchangeServer imports this namespace;
/// none of its types are used by the code in hand yet (Sandcastle namespace summary).
/// </summary>
[global::System.Runtime.CompilerServices.CompilerGenerated]
internal class NamespaceDoc
{
}
