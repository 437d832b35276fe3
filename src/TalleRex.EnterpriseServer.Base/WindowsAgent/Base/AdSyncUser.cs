namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

/// <summary>
/// A user of an on-premises Active Directory as the Windows agent's AD sync reads it (with its manager, in turn a
/// user); the portal stores it as an OrganizationUser of the device's remote AD.
/// </summary>
public class AdSyncUser
{
    public string FirstName { get; set; }

    public string LastName { get; set; }

    public string DisplayName { get; set; }

    public string Initials { get; set; }

    public string JobTitle { get; set; }

    public string Company { get; set; }

    public string Department { get; set; }

    public string Office { get; set; }

    public string BusinessPhone { get; set; }

    public string Fax { get; set; }

    public string HomePhone { get; set; }

    public string MobilePhone { get; set; }

    public string Pager { get; set; }

    public string WebPage { get; set; }

    public string Address { get; set; }

    public string City { get; set; }

    public string State { get; set; }

    public string Zip { get; set; }

    public string Country { get; set; }

    public string Notes { get; set; }

    public string ExternalEmail { get; set; }

    public bool Disabled { get; set; }

    public AdSyncUser Manager { get; set; }

    public string SamAccountName { get; set; }

    public string DistinguishedName { get; set; }

    public bool Locked { get; set; }

    public string UserPrincipalName { get; set; }

    public bool UserMustChangePassword { get; set; }

    public bool PasswordNeverExpires { get; set; }

    public string AccountName { get; set; }
}
