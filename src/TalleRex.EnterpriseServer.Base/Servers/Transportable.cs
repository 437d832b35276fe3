namespace TalleRex.EnterpriseServer.Base.Servers;

/// <summary>
/// Base of objects sent between the services; IsNull marks an instance that stands for no value.
/// </summary>
public class Transportable
{
    public bool IsNull { get; set; }
}
