namespace TalleRex.EnterpriseServer.Code.System;

/// <summary>
/// Reads and writes the Enterprise Server's system settings.
/// </summary>
public interface ISystemController
{
}
