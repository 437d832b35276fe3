/*
 * Connects portal devices to ScreenConnect sessions using each device's Windows agent settings
 * read through the proxy. The URL, user name and password from those settings become an
 * SCHostInterface, or null when any of them is missing. GetScreenConnectUrlAsync checks that the
 * device exists, that the account is one of its remote-access users, and that the device's stored
 * system info holds a GUID ScreenConnectID. It then returns the host pass for that session and
 * asks the agent to reinstall the client when the ID or session is unusable. The static helpers
 * group host sessions by name and end every session under one client name.
 */
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.ScreenConnect;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Base.Access;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Base.Log;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using log = TalleRex.Providers.Base.Common.ExternalLog;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;
using TalleRex.EnterpriseServer.Code;

namespace TalleRex.Core.WebDavPortal.Server.Services;

public class ScreenConnectManager : IScopedService
{
	private readonly IProxyProvider _proxyProvider;

	public ScreenConnectManager(IProxyProvider proxyProvider)
	{
		_proxyProvider = proxyProvider;
	}

	public async Task<ScreenConnectSettings> GetScreenConnectSettings(Guid deviceGuid)
	{
		var provider = await _proxyProvider.WindowsAgent.GetWinAgentSettingsByDeviceGuidAsync(deviceGuid, true);
		var url = provider[WinAgentSettingsKey.ScreenConnectUrl].StringValue;
		var userName = provider[WinAgentSettingsKey.ScreenConnectUserName].StringValue;
		var password = provider[WinAgentSettingsKey.ScreenConnectPassword].StringValue;
		// All three values must be non-empty; otherwise null is returned instead of partial
		// settings, and the interface overloads pass that null on.
		if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
		{
			return null;
		}

		return new ScreenConnectSettings
		{
			Login = userName,
			Password = password,
			Url = url
		};
	}

	public async Task<SCHostInterface> GetScreenConnectInterface(Guid deviceGuid)
	{
		ScreenConnectSettings settings = await GetScreenConnectSettings(deviceGuid);
		return GetScreenConnectInterface(settings);
	}

	/// <summary>
	/// A null settings object yields null rather than an exception, so callers of either overload
	/// must check the result.
	/// </summary>
	public SCHostInterface GetScreenConnectInterface(ScreenConnectSettings settings)
	{
		if (settings == null)
		{
			return null;
		}

		return new SCHostInterface(settings.Url, settings.Login, settings.Password);
	}



	/// <summary>
	/// The organization ID and device name are joined with a hyphen, so "org1" and "PC01" give
	/// "org1-PC01". Only deviceName is validated, so a null organizationId produces "-PC01".
	/// </summary>
	public static string GetClientName(string organizationId, string deviceName)
	{
		if (string.IsNullOrEmpty(deviceName))
		{
			throw new Exception("UniqueDeviceName is null");
		}

		return organizationId + "-" + deviceName;
	}

	public async Task<string> GetScreenConnectUrlAsync(Guid deviceGuid, int accountId, string clientIp)
	{
		var deviceInfo = await _proxyProvider.WindowsAgent.GetDeviceAsync(deviceGuid, true);
		if (deviceInfo == null)
		{
			throw new Exception("Device not found.");
		}

		var deviceUsers = await _proxyProvider.WindowsAgent.GetDeviceRemoteAccessUsersAsync(deviceInfo.ID);
		// Authorization is checked before the device info is examined, and a null user list also
		// forbids access.
		if (deviceUsers == null || !deviceUsers.Any(x => x.AccountId == accountId))
		{
			throw new ForbiddenAccessException("You are not authorized to access this device remotely.");
		}

		if (string.IsNullOrEmpty(deviceInfo.Info))
		{
			throw new Exception("Device SystemInfo is not available.");
		}

		// Info must be JSON with a top-level SystemInfo object holding ScreenConnectID, and
		// malformed JSON makes JObject.Parse throw to the caller. A missing SystemInfo produces
		// the same error as a missing ID.
		var systemInfoObj = JObject.Parse(deviceInfo.Info);
		var systemInfo = systemInfoObj["SystemInfo"];
		var scIdToken = systemInfo?.SelectToken("ScreenConnectID");
		if (scIdToken == null)
		{
			throw new Exception("ScreenConnectID is not available for this device.");
		}

		string scid = scIdToken.ToString();

		if (string.IsNullOrEmpty(scid))
		{
			throw new Exception("ScreenConnectID is null or empty.");
		}

		// A non-GUID ID always ends in an exception; the message tells the user whether the
		// reinstall command reached the device.
		if (!Guid.TryParse(scid, out _))
		{
			try
			{
				await _proxyProvider.WindowsAgent.ReinstallScreenConnectClientAsync(deviceInfo.ID);
			}
			catch
			{
				throw new Exception("Invalid SessionId. Failed to send command to reinstall ScreenConnect Client.");
			}

			throw new Exception("Invalid SessionId. Command to reinstall ScreenConnect Client was sent to Device. Please try again after 5-10 minutes.");
		}

		WinAgentSettings settings = await _proxyProvider.WindowsAgent.GetWinAgentSettingsByDeviceGuidAsync(deviceGuid, true);
		string scUrl = settings[WinAgentSettingsKey.ScreenConnectUrl].StringValue;
		string scUser = settings[WinAgentSettingsKey.ScreenConnectUserName].StringValue;
		string scPassword = settings[WinAgentSettingsKey.ScreenConnectPassword].StringValue;
		if (string.IsNullOrEmpty(scUser) && string.IsNullOrEmpty(scPassword))
		{
			var allowUseCredentialsForPeers = settings[WinAgentSettingsKey.AllowUseCredentialsForPeers].BoolValue;
			if (allowUseCredentialsForPeers == true)
			{
				scUser = settings[WinAgentSettingsKey.ScreenConnectUserName].StringValue;
				scPassword = settings[WinAgentSettingsKey.ScreenConnectPassword].StringValue;
			}
		}

		// The URL and both credentials are required before the host is contacted.
		if (string.IsNullOrEmpty(scUrl) || string.IsNullOrEmpty(scUser) || string.IsNullOrEmpty(scPassword))
		{
			throw new Exception("ScreenConnect is not configured for this device.");
		}

		SCHostInterface scHostInterface = new(scUrl, scUser, scPassword);
		// This lookup sits outside the try block, so a failure here propagates without the
		// reinstall handling below.
		var session = scHostInterface.GetHostSessionInfo(scid);
		try
		{
			string hostPass = session.GetHostPass(3600);
			// The access is logged only after a host pass has been obtained.
			Log.WriteInfo($"ScreenConnect session started (Date: {DateTime.Now}, AccountId: {accountId}, DeviceId: {deviceInfo.ID}, IP: {clientIp})");
			return hostPass;
		}
		catch
		{
			// If the session no longer exists on the host, a client reinstall is requested and an
			// explanatory exception is thrown. If it does exist, the original exception is
			// rethrown with its stack trace intact.
			if (!session.Exists())
			{
				try
				{
					await _proxyProvider.WindowsAgent.ReinstallScreenConnectClientAsync(deviceInfo.ID);
				}
				catch
				{
					throw new Exception("Session not found. Failed to send command to reinstall ScreenConnect Client.");
				}

				throw new Exception("Session not found. Command to reinstall ScreenConnect Client was sent to Device. Please try again after 5-10 minutes.");
			}

			throw;
		}
	}

	/// <summary>
	/// Failures are logged and never thrown. Each session is ended in its own try block, so one
	/// failure does not stop the remaining sessions.
	/// </summary>
	public static void EndSession(log log, string clientName, SCHostInterface scHostInterface)
	{
		log.Info("Ending session for " + clientName + "...");
		try
		{
			Dictionary<string, List<SCHostSession>> screenConnectSessions = GetScreenConnectSessions(scHostInterface);
			if (screenConnectSessions == null)
			{
				log.Info("ScreenConnect sessions is null.");
			}

			if (screenConnectSessions.ContainsKey(clientName))
			{
				foreach (SCHostSession session in screenConnectSessions[clientName])
				{
					try
					{
						session.EndSession();
					}
					catch (Exception ex)
					{
						log.Error(ex.ToString());
					}
				}
			}
		}
		catch (Exception ex2)
		{
			log.Error(ex2.ToString());
		}
	}

	/// <summary>
	/// Sessions from every category in Access are grouped by name, and duplicate session IDs under
	/// a name are kept once, compared without regard to case. For example, "org1-PC01" with ID "ab"
	/// in one category and "AB" in another yields a single entry, while two different IDs under
	/// that name are both kept.
	/// </summary>
	public static Dictionary<string, List<SCHostSession>> GetScreenConnectSessions(SCHostInterface scHostInterface)
	{
		List<SCHostCategory> access = scHostInterface.Access;
		Dictionary<string, List<SCHostSession>> dictionary = new();
		foreach (SCHostCategory item in access)
		{
			foreach (SCHostSession session in item.Sessions)
			{
				if (!dictionary.ContainsKey(session.Name))
				{
					dictionary.Add(session.Name, new List<SCHostSession> { session });
				}
				else if (!dictionary[session.Name].Any(x => x.SessionID.Equals(session.SessionID, StringComparison.InvariantCultureIgnoreCase)))
				{
					dictionary[session.Name].Add(session);
				}
			}
		}

		return dictionary;
	}
}
