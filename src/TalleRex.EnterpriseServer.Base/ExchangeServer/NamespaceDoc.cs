namespace TalleRex.EnterpriseServer.Base.ExchangeServer;

/// <summary>
/// Exchange Server models of the Enterprise Server. esExchangeServer, esOrganizations and several
/// WebPortal server services import this namespace; the Exchange types they use are those of
/// TalleRex.Providers.Base.HostedSolution (ExchangeEmailAddress included: a second one here would
/// make those files ambiguous), so none of its types are used yet (Sandcastle namespace summary).
/// </summary>
[global::System.Runtime.CompilerServices.CompilerGenerated]
internal class NamespaceDoc
{
}
