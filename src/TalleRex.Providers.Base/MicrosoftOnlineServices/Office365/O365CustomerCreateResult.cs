using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// The outcome of creating a Partner Center customer: the new customer and tenant ids and the
/// initial admin password (returned only here), or the errors that stopped it. PasswordId is the
/// panel's stored password record for it.
/// </summary>
public class O365CustomerCreateResult : ResultObject
{
    public Guid CustomerId { get; set; }
    public Guid TenantId { get; set; }
    public string Password { get; set; }
    public int PasswordId { get; set; }
}
