namespace TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;

/// <summary>
/// Connector to the Azure search index of tickets; es* facades are built with it. No caller calls a
/// member of it yet.
/// </summary>
public interface IAzureIndexConnector
{
}
