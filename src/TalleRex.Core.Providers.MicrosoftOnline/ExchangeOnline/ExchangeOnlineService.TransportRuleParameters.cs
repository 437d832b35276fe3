/*
 * Converts transport rule properties read from PowerShell PSObject results into typed values:
 * sensitive-info entries, numbered name/value pairs, resolved recipient accounts, incident report
 * content words, byte sizes and joined strings. Most helpers follow one pattern: confirm the
 * property exists and is non-null, read it through GetPSObjectProperty, then walk the underlying
 * ArrayList. A failing element is logged and skipped, so the remaining elements are still
 * returned. Outer failures are logged, and the caller gets an empty list or null instead of an
 * exception. Recipient helpers resolve identifiers through GetAccount on the caller's runspace
 * executor.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net.Security;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Common.Runspace.Actions;
using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;

public abstract partial class ExchangeOnlineService : HostingServiceProviderBase, IExchangeOnlineServer
{
    /// <summary>
    /// Each element is a brace-wrapped text of quoted key:value pairs. Known keys fill the
    /// parameter, and unknown keys are ignored.
    /// </summary>
    private List<ExchangeOnlineTransportSensitiveInfoParameter> GetTransportRuleSensitiveInfoListParameter(PSObject data, string propertyName)
    {
        var parameters = new List<ExchangeOnlineTransportSensitiveInfoParameter>();

        try
        {
            // A missing property or a null value yields an empty list, not null, so callers can
            // enumerate the result directly.
            if (data.Properties.All(o => o.Name != propertyName) || data.GetProperty(propertyName) == null)
                return parameters;

            var propertyValue = GetPSObjectProperty(data, propertyName);
            if (propertyValue == null)
                return parameters;
            // If BaseObject is not an ArrayList, the as-cast gives null, the foreach throws, and
            // the outer catch leaves the list empty.
            foreach (string? item in data.GetProperty<PSObject>(propertyName).BaseObject as ArrayList)
            {
                try
                {
                    ExchangeOnlineTransportSensitiveInfoParameter parameter = new ExchangeOnlineTransportSensitiveInfoParameter();
                    // Example: {"id":"Credit Card","mincount":"1"} is trimmed of braces, split on
                    // commas and then on colons, and keys are lowercased, giving Name "Credit
                    // Card" and MinCount "1". A pair without a colon, or a repeated key, throws
                    // inside this expression, so that element is logged and skipped.
                    foreach (var pair in item
                                 .Trim('{')
                                 .Trim('}')
                                 .Split(',')
                                 .Select(c => c.Split(':'))
                                 .ToDictionary(pair => pair[0].Trim('"').Trim().ToLower(), pair => pair[1].Trim('"').Trim()))
                    {
                        if (pair.Key == "id")
                            parameter.Name = pair.Value;
                        else if (pair.Key == "guid")
                            parameter.Identity = pair.Value;
                        else if (pair.Key == "mincount")
                            parameter.MinCount = pair.Value;
                        else if (pair.Key == "maxcount")
                            parameter.MaxCount = pair.Value;
                        else if (pair.Key == "minconfidence")
                            parameter.MinConfidence = pair.Value;
                        else if (pair.Key == "maxconfidence")
                            parameter.MaxConfidence = pair.Value;
                    }

                    // Only fully parsed entries reach the list, because any exception above jumps
                    // past this line.
                    parameters.Add(parameter);
                }
                catch (Exception e)
                {
                    ExchangeOnlineLog.LogError($"Error on function 'GetTransportRuleSensitiveInfoListParameter'. Property name:'{propertyName}'. Value: '{item}'", e);
                }
            }
        }
        catch(Exception e)
        {
            ExchangeOnlineLog.LogError($"Error on function 'GetTransportRuleSensitiveInfoListParameter'. Property name:'{propertyName}'", e);
        }

        return parameters;
    }


    /// <summary>
    /// Looks in Members rather than Properties, so any member kind with this name matches. Returns
    /// null when the member is absent, when its value is null, or when parsing throws.
    /// </summary>
    private long? ParseByteQuantifiedSizeProperty(PSObject psObject, string propName)
    {
        try
        {
            var member = psObject.Members.FirstOrDefault(x => x.Name == propName);

            if (member is not null && member.Value is not null)
                return ParseByteQuantifiedSizePropertyValue(member?.Value);
        }
        catch(Exception e)
        {
            Log.WriteError("Error on ParseByteQuantifiedSizeProperty. ", e);
        }
        return null;
    }

    

    /// <summary>
    /// The property's string form is split on single spaces, so "A B" gives ["A","B"]. Consecutive
    /// spaces produce empty entries.
    /// </summary>
    private List<string> GetTransportRuleIncidentReportContentProperty(PSObject data, string propertyName)
    {
        var parameters = new List<string>();

        try
        {
            if (data.Properties.All(o => o.Name != propertyName) || data.GetProperty(propertyName) == null)
                return parameters;

            var propertyValue = GetPSObjectProperty(data, propertyName);
            if (propertyValue == null)
                return parameters;

            parameters.AddRange(propertyValue.ToString().Split(' '));
        }
        catch (Exception e)
        {
            ExchangeOnlineLog.LogError($"Error on function 'GetTransportRuleIncidentReportContentProperty'. Property name:'{propertyName}'", e);
        }

        return parameters;
    }

    /// <summary>
    /// Each identifier is resolved through GetAccount. Null results are left out, so the list can
    /// be shorter than the source array.
    /// </summary>
    private List<ExchangeOnlineAccount> GetTransportRuleRecipientIdParameter(IRunspaceExecutor executor, PSObject data, string propertyName)
    {
        var parameters = new List<ExchangeOnlineAccount>();

        try
        {
            if (data.Properties.All(o => o.Name != propertyName) || data.GetProperty(propertyName) == null)
                return parameters;

            var propertyValue = GetPSObjectProperty(data, propertyName);
            if (propertyValue == null)
                return parameters;

            foreach (string? id in data.GetProperty<PSObject>(propertyName).BaseObject as ArrayList)
            {
                try
                {
                    var account = GetAccount(executor, id);
                    if (account != null)
                        parameters.Add(account);
                }
                catch (Exception e)
                {
                    ExchangeOnlineLog.LogError($"Error on function 'GetTransportRuleRecipientIdParameter'. Property name:'{propertyName}'. Account Id:'{id}'", e);
                }
            }
        }
        catch (Exception e)
        {
            ExchangeOnlineLog.LogError($"Error on function 'GetTransportRuleRecipientIdParameter'. Property name:'{propertyName}'", e);
        }

        return parameters;
    }

    /// <summary>
    /// Resolves a single-valued recipient property from its string form. Returns null when it is
    /// missing, null or unresolvable.
    /// </summary>
    private ExchangeOnlineAccount GetTransportRuleRecipientIdParameterSingle(IRunspaceExecutor executor, PSObject data, string propertyName)
    {
        try
        {
            if (data.Properties.All(o => o.Name != propertyName) || data.GetProperty(propertyName) == null)
                return null;

            var propertyValue = GetPSObjectProperty(data, propertyName);
            if (propertyValue == null)
                return null;
            return GetAccount(executor, propertyValue.ToString());
        }
        catch (Exception e)
        {
            ExchangeOnlineLog.LogError($"Error on function 'GetTransportRuleRecipientIdParameterSingle'. Property name:'{propertyName}'", e);
        }

        return null;
    }

    /// <summary>
    /// Builds name/value pairs numbered from 1 in input order. Example: ["Dept:Sales","Site:HQ"]
    /// gives (1,Dept,Sales) and (2,Site,HQ).
    /// </summary>
    private List<ExchangeOnlineTransportRulePropertyParameter> GetTransportRulePropertiesListParameter(PSObject data, string propertyName)
    {
        int id = 1;
        var parameters = new List<ExchangeOnlineTransportRulePropertyParameter>();

        try
        {
            if (data.Properties.All(o => o.Name != propertyName) || data.GetProperty(propertyName) == null)
                return parameters;

            var propertyValue = GetPSObjectProperty(data, propertyName);
            if (propertyValue == null)
                return parameters;

            foreach (string item in data.GetProperty<PSObject>(propertyName).BaseObject as ArrayList)
            {
                // Blank items are skipped before numbering, so they consume no Id.
                if (!string.IsNullOrWhiteSpace(item))
                {
                    try
                    {
                        // Only the first two colon-separated parts are kept: "a:b:c" gives Value
                        // "b". An item without a colon throws at obj[1]. Id = id++ has already run
                        // by then, so the next successful entry skips a number.
                        var obj = ((string)item).Split(':');
                        parameters.Add(new ExchangeOnlineTransportRulePropertyParameter
                        {
                            Id = id++,
                            Name = obj[0],
                            Value = obj[1]
                        });
                    }
                    catch (Exception e)
                    {
                        ExchangeOnlineLog.LogError($"Error on function 'GetTransportRulePropertiesListParameter'. Property name:'{propertyName}'. Value: {item}", e);
                    }
                    
                }
            }
        }
        catch(Exception e)
        {
            ExchangeOnlineLog.LogError($"Error on function 'GetTransportRulePropertiesListParameter'. Property name:'{propertyName}'", e);
        }

        return parameters;
    }

    /// <summary>
    /// Joins an ArrayList property into one string: ["a","b"] gives "a\r\nb", or "a, b" when
    /// linebreak is false. Returns null when the property is absent. There is no try/catch here, so
    /// casting errors reach the caller.
    /// </summary>
    private string GetMultiValuedProperty(PSObject item, string propName, bool linebreak = true)
    {
        if (!item.Properties.Any(o => o.Name == propName) || item.GetProperty(propName) == null)
            return null;

        return string.Join(linebreak ? "\r\n" : ", ", (item.GetProperty<PSObject>(propName).BaseObject as ArrayList).Cast<string>());
    }
}
