namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.MainOperations;

/// <summary>
/// An Entra ID (Azure AD) user as the panel reads it from Microsoft Graph. Removed is true for a user
/// deleted since the last delta sync; ManagerId and ManagerUpn name the user's manager, if any.
/// It sits in MainOperations (as GraphRestApiClientUsers imports it) so that it does not clash with
/// Microsoft.Graph.Models.User in the Graph clients that import both namespaces.
/// </summary>
public class User
{
    public string Id { get; set; }
    public string UserPrincipalName { get; set; }
    public string DisplayName { get; set; }
    public string GivenName { get; set; }
    public string Surname { get; set; }
    public string StreetAddress { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string PostalCode { get; set; }
    public string Country { get; set; }
    public string JobTitle { get; set; }
    public string Department { get; set; }
    public string OfficeLocation { get; set; }
    public string[] BusinessPhones { get; set; }
    public string FaxNumber { get; set; }
    public string MobilePhone { get; set; }
    public bool AccountEnabled { get; set; }
    public bool Removed { get; set; }
    public DateTime? BirthDate { get; set; }
    public DateTime? HireDate { get; set; }
    public string ManagerId { get; set; }
    public bool ManagerRemoved { get; set; }
    public string ManagerUpn { get; set; }
}
