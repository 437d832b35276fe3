/*
 * A device's userless sign-in data: domain name, key, UTC expiry, key lifetime setting and pass
 * key.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class DeviceUserlessCredentialsUi
{
	public string DomainName { get; set; }

	public string Key { get; set; }

	public DateTime ExpirationUtcTime { get; set; }

	public UserlessKeyLifetimeUi UserlessKeyLifetime { get; set; }
	public string PassKey { get; set; }
}
