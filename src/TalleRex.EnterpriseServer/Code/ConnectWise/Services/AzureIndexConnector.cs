namespace TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;

/// <summary>
/// The ticket search index connector that the es* facades are built with; its interface has no members yet, so it holds
/// nothing until a caller needs the index.
/// </summary>
public class AzureIndexConnector : IAzureIndexConnector
{
}
