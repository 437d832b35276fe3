namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One authentication method registered for a user, by id and Graph OData type.
/// </summary>
public class UserAuthenticationMethod
{
    public string Id { get; set; }
    public string ODataType { get; set; }
}
