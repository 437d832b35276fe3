namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Add;

/// <summary>
/// The add-website page's choice of address: the space's shared address, or a dedicated one of the
/// space's unassigned addresses.
/// </summary>
public enum IPAddressType
{
    Shared,
    Dedicated
}
