/*
 * Parses a device-info JSON document and extracts the device's external IPv4 or IPv6 address from
 * its SystemInfo section. Parsing happens in the string constructor or in DeserializeDeviceInfo.
 * Until then, or after a failed parse, the SystemInfo accessors yield null and every address
 * lookup returns null.
 */
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.WebPortal.Server.Helpers;
public class DeviceInfoHelper
{
	private DeviceStatusHelper _deviceStatusHelper = null;
	private JToken _deviseInfo;
	private string _jsonInfo;

	public DeviceInfoHelper()
	{
	}

	public DeviceInfoHelper(string jsonInfo)
	{
		DeserializeDeviceInfo(jsonInfo);
	}

	private JToken DeviceSystemInfo
	{
		get
		{
			if (_deviseInfo == null || _deviseInfo.HasValues == false)
			{
				return null;
			}

			if (_deviseInfo.SelectToken("SystemInfo") == null)
			{
				return null;
			}

			return _deviseInfo?["SystemInfo"];
		}
	}

	private JToken DeviceSystemInfoAntivirusStatus
	{
		get
		{
			if (DeviceSystemInfo?.SelectToken("AntiVirusStatus") == null)
			{
				return null;
			}

			return DeviceSystemInfo?["AntiVirusStatus"];
		}
	}

	private bool DeviceSystemInfoIsNull => DeviceSystemInfo == null;

	public void DeserializeDeviceInfo(string jsonInfo)
	{
		if (string.IsNullOrEmpty(jsonInfo))
		{
			_deviseInfo = null;
			_jsonInfo = string.Empty;
		}

		// Any exception in this block resets the parsed token and raw text, so later lookups
		// return null instead of throwing.
		try
		{
			_jsonInfo = jsonInfo;
			_deviseInfo = JsonHelper.DeserializeExcludingNulls(jsonInfo);
			_deviceStatusHelper = new DeviceStatusHelper();
			_deviceStatusHelper.DeserializeDeviceInfo(jsonInfo);
		}
		catch
		{
			_deviseInfo = null;
			_jsonInfo = string.Empty;
		}
	}

	public string GetExternalIpAddress()
	{
		return GetExternalIpAddress(DevicePropertyFilter.ExternalIpV4);
	}

	public string GetExternalIpAddress(DevicePropertyFilter ipAddressVersion)
	{
		if (DeviceSystemInfoIsNull)
		{
			return null;
		}

		// The Ip value holds JSON of its own, which is deserialized a second time into
		// DeviceInfo_Ip.
		var fieldValue = DeviceSystemInfo?["Ip"]?.ToString();
		if (string.IsNullOrEmpty(fieldValue))
		{
			return null;
		}

		var deviceInfoIp = JsonConvert.DeserializeObject<DeviceInfo_Ip>(fieldValue);
		if (deviceInfoIp == null)
		{
			return null;
		}

		// A colon marks IPv6 text, so an IPv4 lookup rejects such a value. An IPv6 lookup prefers
		// ExternalIpV6 and falls back to ExternalIp only when that contains a colon. Any other
		// filter value returns null.
		if (ipAddressVersion == DevicePropertyFilter.ExternalIpV4)
		{
			return !string.IsNullOrEmpty(deviceInfoIp.ExternalIp) && !deviceInfoIp.ExternalIp.Contains(":") ? deviceInfoIp.ExternalIp.Trim() : null;
		}

		if (ipAddressVersion == DevicePropertyFilter.ExternalIpV6)
		{

			if (!string.IsNullOrEmpty(deviceInfoIp.ExternalIpV6))
			{
				return deviceInfoIp.ExternalIpV6.Trim();
			}

			return deviceInfoIp.ExternalIp?.Contains(":") ?? false ? deviceInfoIp.ExternalIp : null;
		}

		return null;
	}
}
