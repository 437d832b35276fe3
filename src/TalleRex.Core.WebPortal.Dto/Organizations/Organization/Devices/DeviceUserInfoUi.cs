/*
 * Names the account tied to a device, with its type, display name and whether it is Azure AD.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public class DeviceUserInfoUi
{
    public int AccountId { get; set; }
    public ExchangeAccountType AccountType { get; set; }
    public string AccountDisplayName { get; set; }
    public string Name { get; set; }
    public bool IsAzureAd { get; set; }
}
