namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// A new Partner Center customer (tenant) to create: its onmicrosoft.com domain prefix, the admin
/// user name and the billing profile.
/// </summary>
public class O365CreateCustomer
{
    public string Domain { get; set; }
    public string UserName { get; set; }
    public O365Profile Profile { get; set; }
}
