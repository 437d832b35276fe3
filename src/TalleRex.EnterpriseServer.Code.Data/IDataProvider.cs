namespace TalleRex.EnterpriseServer.Code.Data;

/// <summary>
/// The Enterprise Server's stored-procedure style data access, handed to the controllers that need it.
/// </summary>
public interface IDataProvider
{
}
