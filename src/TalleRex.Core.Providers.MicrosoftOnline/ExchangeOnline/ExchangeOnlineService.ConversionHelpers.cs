/*
 * Converts between Exchange Online PowerShell data and the service's model objects, and applies
 * outbound connector settings through a remote runspace. Device records read from PSObject
 * properties become ExchangeOnlineMobileDevice instances, with missing dates and numbers replaced
 * by fixed defaults and a status derived from the wipe timestamps. Mailbox size strings are parsed
 * into byte counts, with -1 for unlimited. A small helper appends a Select stage to a command
 * string so that only the requested properties are returned.
 */
using TalleRex.Base.Shell;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Common.Runspace.Actions;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Journaling;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Log = TalleRex.Base.Log.Log;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline
{
    public abstract partial class ExchangeOnlineService : HostingServiceProviderBase, IExchangeOnlineServer
    {
        #region .Connector Methods

        private void UpdateOutboundConnector(ExchangeOnlineCredentials credentials, ExchangeOnlineOutboundConnector connector)
        {
            // The cmdlet's parameters come from the connector object's properties, and the command
            // is run in an executor opened with the given credentials; the using block disposes it
            // after that single call.
            IRunspaceCommandBuilder<ExchangeOnlineOutboundConnector> runspaceBuilder = new EoRunspaceCommand<ExchangeOnlineOutboundConnector>("Set-OutboundConnector");
            runspaceBuilder.AddParametersFromObject(connector);
            using (EoRunspaceExecutor runspaceExecutor = GetRunspaceExecutor(credentials))
            {
                runspaceExecutor.Execute(runspaceBuilder, null);
            }
        }

        #endregion

        #region .Mobile Devices Methods     

        /// <summary>
        /// Device wipe timestamps are read once into locals because they feed both the device
        /// fields and the status choice below.
        /// </summary>
        private ExchangeOnlineMobileDevice GetMobileDeviceObject(PSObject obj)
        {
            DateTime? deviceWipeSentTime = (DateTime?)GetPSObjectProperty(obj, "DeviceWipeSentTime");

            DateTime? deviceWipeRequestTime = (DateTime?)GetPSObjectProperty(obj, "DeviceWipeRequestTime");

            DateTime? deviceWipeAckTime = (DateTime?)GetPSObjectProperty(obj, "DeviceWipeAckTime");

            ExchangeOnlineMobileDevice device = new ExchangeOnlineMobileDevice
            {
                Id = GetPSObjectIdentity(obj),
                FirstSyncTime = ConvertNullableToDateTime((DateTime?)GetPSObjectProperty(obj, "FirstSyncTime")),
                LastPolicyUpdateTime = ConvertNullableToDateTime((DateTime?)GetPSObjectProperty(obj, "LastPolicyUpdateTime")),
                LastSyncAttemptTime = ConvertNullableToDateTime((DateTime?)GetPSObjectProperty(obj, "LastSyncAttemptTime")),
                LastSuccessSync = ConvertNullableToDateTime((DateTime?)GetPSObjectProperty(obj, "LastSuccessSync")),
                DeviceType = (string)GetPSObjectProperty(obj, "DeviceType"),
                DeviceID = (string)GetPSObjectProperty(obj, "DeviceID"),
                DeviceUserAgent = (string)GetPSObjectProperty(obj, "DeviceUserAgent"),
                DeviceWipeSentTime = ConvertNullableToDateTime(deviceWipeSentTime),
                DeviceWipeRequestTime = ConvertNullableToDateTime(deviceWipeRequestTime),
                DeviceWipeAckTime = ConvertNullableToDateTime(deviceWipeAckTime),
                LastPingHeartbeat = ConvertNullableToInt32((uint?)GetPSObjectProperty(obj, "LastPingHeartbeat")),
                RecoveryPassword = (string)GetPSObjectProperty(obj, "RecoveryPassword"),
                DeviceModel = (string)GetPSObjectProperty(obj, "DeviceModel"),
                DeviceIMEI = (string)GetPSObjectProperty(obj, "DeviceIMEI"),
                DeviceFriendlyName = (string)GetPSObjectProperty(obj, "DeviceFriendlyName"),
                DeviceOS = (string)GetPSObjectProperty(obj, "DeviceOS"),
                DeviceOSLanguage = (string)GetPSObjectProperty(obj, "DeviceOSLanguage"),
                DevicePhoneNumber = (string)GetPSObjectProperty(obj, "DevicePhoneNumber"),
            };

            // Status checks run in order of wipe progress: an acknowledgement means Wiped even
            // when request or sent times also exist, a request or sent time alone means Confirm,
            // and no wipe times at all means OK.
            if (deviceWipeAckTime.HasValue)
            {
                device.Status = ExchangeOnlineMobileDeviceStatus.Wiped;
            }
            else if (deviceWipeRequestTime.HasValue || deviceWipeSentTime.HasValue)
            {
                device.Status = ExchangeOnlineMobileDeviceStatus.Confirm;
            }
            else
            {
                device.Status = ExchangeOnlineMobileDeviceStatus.OK;
            }
            return device;
        }

        private string GetPSObjectIdentity(PSObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj", "PSObject is not specified");
            }
            // Members are looked up by the IdentityParameter name; a missing member or a null
            // object throws rather than producing an empty id.
            var propInfo = obj.Members[IdentityParameter];
            if (propInfo == null)
            {
                throw new ArgumentException("PSObject does not contain Identity property", "obj");
            }
            return propInfo.Value.ToString();
        }

        private DateTime ConvertNullableToDateTime(DateTime? value)
        {
            // A missing date becomes DateTime.MinValue, so callers cannot tell an absent value
            // from a real minimum date.
            var result = DateTime.MinValue;
            if (value.HasValue)
            {
                result = value.Value;
            }
            return result;
        }

        private int ConvertNullableToInt32<T>(T? value) where T : struct
        {
            // A null value gives 0; any other value is boxed and converted by Convert.ToInt32.
            var result = 0;
            if (value.HasValue)
            {
                result = Convert.ToInt32(value.Value);
            }
            return result;
        }

        #endregion        
  
        private void AddSelectParameterIfNotNull(ref string command, List<string> values)
        {
            // A null or empty list leaves the command unchanged, so every property is returned;
            // otherwise "Get-Mailbox" with values ["Name"] becomes "Get-Mailbox | Select "
            // followed by the quoted list.
            if (values != null)
            {
                if (values.Any())
                {
                    command = command + " | Select " + PowerShellQuote.List(values);
                }
            }
        }

        //Parse e.g. "Unlimited" or "1.233 KB (1,263 bytes)" to number of bytes 
        long ParseMailboxByteQuantifiedSizeProperty(PSObject psObject, string propName) {
            // 0 is returned when the property is absent or null, or when parsing throws; the
            // exception is logged instead of being passed on.
            long limit = 0;

            try
            {
                var prop = psObject.Members.FirstOrDefault(x => x.Name == propName);
                if (prop != null && prop.Value != null)
                {
                    limit = ParseByteQuantifiedSizePropertyValue(prop != null ? prop.Value : null);
                }
            }
            catch (Exception ex)
            {
                Log.WriteError("Error on ParseMailboxByteQuantifiedSizeProperty. ", ex);
            }
            return limit;
        }

        long ParseByteQuantifiedSizePropertyValue(object propValue) {
            // Lowercasing and trimming let " Unlimited " match the check below.
            string propQuantifiedString = propValue.ToString()?.ToLower().Trim();
            if (propQuantifiedString == "unlimited")
            {
                return -1L;
            }
            if (propQuantifiedString != null)
            {
                // For "1.233 KB (1,263 bytes)" the text after '(' is "1,263 bytes)", the first
                // word is "1,263", and removing commas gives 1263. Text with no '(' throws
                // IndexOutOfRangeException, which the caller logs, returning 0.
                return Convert.ToInt64(propQuantifiedString.Split('(')[1].Split(' ')[0].Replace(",", ""));
            }

            return -1L;
        }
    }
}
