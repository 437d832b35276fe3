/*
 * Manages Exchange transport rules and related objects by building PowerShell cmdlet commands and
 * running them in a runspace. Each public method opens its own runspace and closes it in a finally
 * block. The private property helpers read one named property from a PSObject through
 * GetPSObjectPropertySafe and turn it into a string, list, enum, number, date, Guid or account.
 * They log and swallow errors, so a bad property yields a default value rather than an exception.
 * The Build helpers turn model values back into the string arrays and hashtables passed as cmdlet
 * parameters; multi-line text is joined with CRLF on read and split on CR on write. A group helper
 * looks for a dynamic distribution group under the organization's path and creates one when the
 * lookup finds nothing.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Linq;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using System.DirectoryServices;
using Microsoft.Web.Administration;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using Wildcard = System.Management.Automation.WildcardPattern;

namespace TalleRex.Providers.HostedSolution
{
    public partial class ExchangeSE : HostingServiceProviderBase, IExchangeServer
    {
        #region IExchangeServer methods - Transport Rules
        /// <summary>
        /// Builds the update command through CreateUpdateTransportRuleCommand with isUpdate true
        /// and runs it. Returns true only when the command produces no output objects. Any
        /// exception, including the one raised for output below, is logged and turned into false
        /// instead of reaching the caller.
        /// </summary>
        public bool UpdateTransportRule(string organizationId, string organizationDistinguishedName, ExchangeTransportRule rule)
        {
            ExchangeLog.LogStart($"Update Transport Rule. Organization id:'{organizationId}'.");
            Runspace runSpace = null;

            try
            {
                runSpace = OpenRunspace();

                //general params
                Command cmd = CreateUpdateTransportRuleCommand(organizationId, organizationDistinguishedName, rule, isUpdate: true);

                object[] results;

                //execute
                ExecuteShellCommand(runSpace, cmd, out results);

                //process results
                if (results.Length > 0)
                {
                    // Any returned object counts as an error message: the results are joined with
                    // ". " into the exception text, so the catch below logs them and the method
                    // returns false.
                    throw new Exception(string.Join(". ", results));
                }

                return true;
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError(ex);
            }
            finally
            {
                // Runs on success and failure alike, so the runspace is released even when the
                // command throws; if OpenRunspace itself failed, CloseRunspace receives the
                // initial null.
                CloseRunspace(runSpace);
                ExchangeLog.LogEnd($"Update Transport Rule. Organization id:'{organizationId}'.");
            }

            return false;
        }

        /// <summary>
        /// Runs Enable-TransportRule for the given identity. There is no catch here, unlike
        /// UpdateTransportRule, so shell errors reach the caller as exceptions and true is returned
        /// only when the command completes.
        /// </summary>
        public bool EnableTransportRule(string organizationId, string identity)
        {
            Runspace runSpace = null;

            try
            {
                runSpace = OpenRunspace();

                Command cmd = new Command("Enable-TransportRule");
                cmd.Parameters.Add("Identity", identity);

                ExecuteShellCommand(runSpace, cmd);

                return true;
            }
            finally
            {
                CloseRunspace(runSpace);
            }
        }

        /// <summary>
        /// Sets a rule's Priority through Set-TransportRule with the same error behaviour as
        /// EnableTransportRule: exceptions propagate, while the finally block still closes the
        /// runspace.
        /// </summary>
        public bool UpdateTransportRulePriority(string organizationId, string identity, int priority)
        {
            Runspace runSpace = null;

            try
            {
                runSpace = OpenRunspace();

                Command cmd = new Command("Set-TransportRule");
                cmd.Parameters.Add("Identity", identity);
                cmd.Parameters.Add("Priority", priority);

                ExecuteShellCommand(runSpace, cmd);

                return true;
            }
            finally
            {
                CloseRunspace(runSpace);
            }
        }

        #region Hidden Helpers

        /// <summary>
        /// Removes an accepted domain on the caller's runspace when one is passed, or on a
        /// temporary one otherwise. Only a runspace opened here is closed, so a caller's runspace
        /// stays usable for later commands. Errors are logged and rethrown, and the end log entry
        /// is written only when removal succeeds.
        /// </summary>
        private void DeleteAcceptedDomainHelper(Runspace runSpace, string domainName)
        {
            ExchangeLog.LogStart($"DeleteAcceptedDomain");
            bool localCloseRunspace = false;
            try
            {
                if (runSpace == null)
                {
                    localCloseRunspace = true;
                    runSpace = OpenRunspace();
                }
                RemoveAcceptedDomain(runSpace, domainName);
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError($"DeleteAcceptedDomain", ex);
                throw;
            }
            finally
            {
                if (localCloseRunspace)
                {
                    CloseRunspace(runSpace);
                }
            }
            ExchangeLog.LogEnd($"DeleteAcceptedDomain");
        }

        /// <summary>
        /// Resolves each recipient identifier stored in a rule property to an ExchangeAccount
        /// through GetExchangeAccount, and returns an empty list when the property is missing.
        /// Identifiers that are blank, resolve to null or throw are skipped. A throw is logged per
        /// identifier, so one bad entry does not drop the rest.
        /// </summary>
        private List<ExchangeAccount> GetTransportRuleRecipientIdParameter(Runspace runSpace, PSObject data, string propertyName)
        {
            var res = new List<ExchangeAccount>();
            try
            {
                var prop = GetPSObjectPropertySafe(data, propertyName);
                if (prop == null)
                {
                    return res;
                }

                // Handle both collection and single item
                object[] values = prop as object[];
                // An object[] is used as is, and any other IEnumerable is copied into an array. A
                // string is excluded because it enumerates as characters and would be split into
                // one identifier per letter.
                if (values == null)
                {
                    var enumerable = prop as IEnumerable;
                    if (enumerable != null && !(enumerable is string))
                    {
                        values = enumerable.Cast<object>().ToArray();
                    }
                    else
                    {
                        // Single item
                        values = new object[] { prop };
                    }
                }

                foreach (var value in values)
                {
                    try
                    {
                        string strId = value.ToString();
                        if (string.IsNullOrWhiteSpace(strId))
                            continue;

                        var account = GetExchangeAccount(runSpace, strId);
                        if (account != null)
                        {
                            res.Add(account);
                        }
                    }
                    catch (Exception e)
                    {
                        ExchangeLog.LogError($"Error on 'GetTransportRuleRecipientIdParameter'. Property:'{propertyName}'. Id:'{value}'", e);
                    }
                }
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError($"Error on 'GetTransportRuleRecipientIdParameter'. Property:'{propertyName}'", ex);
            }

            return res;
        }

        /// <summary>
        /// Passes the property's ToString text to GetExchangeAccount as a single identifier, so a
        /// collection-valued property is not split; a missing property or any exception yields
        /// null.
        /// </summary>
        private ExchangeAccount GetTransportRuleRecipientIdParameterSingle(Runspace runSpace, PSObject data, string propertyName)
        {
            try
            {
                var prop = GetPSObjectPropertySafe(data, propertyName);
                if (prop == null)
                {
                    return null;
                }

                return GetExchangeAccount(runSpace, prop.ToString());
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError($"Error on 'GetTransportRuleRecipientIdParameterSingle'. Property:'{propertyName}'", ex);
            }
            return null;
        }

        /// <summary>
        /// Flattens a pattern property to text, joining collection entries with CRLF when linebreak
        /// is true or ", " otherwise. A scalar value is appended by its ToString text.
        /// </summary>
        private string GetTransportRulePatternProperty(PSObject item, string propName, bool linebreak = true)
        {
            try
            {
                var prop = GetPSObjectPropertySafe(item, propName);
                if (prop == null)
                {
                    return null;
                }

                var res = new StringBuilder();
                int i = 0;

                // Handle collections
                var collection = prop as IEnumerable;
                if (collection != null && !(collection is string))
                {
                    foreach (var value in collection)
                    {
                        if (i > 0)
                        {
                            res.Append(linebreak ? "\r\n" : ", ");
                        }
                        res.Append(value);
                        i++;
                    }
                }
                else
                {
                    res.Append(prop);
                }

                // Returns null both for a missing property and for an empty result; an empty
                // collection, for example, leaves i at 0 and the builder empty. A collection of
                // "a" and "b" with linebreak true yields "a\r\nb".
                return (i > 0 || res.Length > 0) ? res.ToString() : null;
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError($"Error on 'GetTransportRulePatternProperty'. Property:'{propName}'", ex);
            }
            return null;
        }

        /// <summary>
        /// Reads "Name:Value" entries into parameter objects whose Ids are numbered from 1 in the
        /// order they are added. Blank entries and entries without a colon are skipped without
        /// consuming an Id. A non-collection property yields an empty list.
        /// </summary>
        private List<ExchangeTransportRulePropertyParameter> GetTransportRulePropertiesListParameter(PSObject data, string propertyName)
        {
            int idgen = 1;
            var res = new List<ExchangeTransportRulePropertyParameter>();
            try
            {
                var prop = GetPSObjectPropertySafe(data, propertyName);
                if (prop == null)
                {
                    return res;
                }

                // Handle collections
                var collection = prop as IEnumerable;
                if (collection != null && !(collection is string))
                {
                    foreach (var value in collection)
                    {
                        string str = value.ToString();
                        if (!string.IsNullOrWhiteSpace(str))
                        {
                            try
                            {
                                // Format is key:value
                                var pairs = str.Split(':');
                                // Only the first two colon-separated parts are used, e.g.
                                // "X-Tag:abc" gives Name "X-Tag" and Value "abc".
                                if (pairs.Length >= 2)
                                {
                                    res.Add(new ExchangeTransportRulePropertyParameter
                                    {
                                        Id = idgen++,
                                        Name = pairs[0],
                                        Value = pairs[1]
                                    });
                                }
                            }
                            catch (Exception e)
                            {
                                ExchangeLog.LogError($"Error on 'GetTransportRulePropertiesListParameter'. Property:'{propertyName}'. Value:{str}", e);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError($"Error on 'GetTransportRulePropertiesListParameter'. Property:'{propertyName}'", ex);
            }
            return res;
        }

        /// <summary>
        /// Inverse of GetTransportRulePropertiesListParameter: each item becomes "Name:Value", and
        /// null or empty input gives an empty list.
        /// </summary>
        private static List<string> BuildTransportRulePropertiesListParameter(List<ExchangeTransportRulePropertyParameter> data)
        {
            var res = new List<string>();
            try
            {
                if (data == null || data.Count == 0)
                {
                    return res;
                }
                foreach (var item in data)
                {
                    res.Add(item.Name + ":" + item.Value);
                }
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError($"Error on 'BuildTransportRulePropertiesListParameter'.", ex);
            }
            return res;
        }

        /// <summary>
        /// Parses each entry of a sensitive information collection from its brace-wrapped text form
        /// into an ExchangeTransportSensitiveInfoParameter. A non-collection property yields an
        /// empty list. An entry that fails to parse is logged and left out, and the other entries
        /// are still returned.
        /// </summary>
        private List<ExchangeTransportSensitiveInfoParameter> GetTransportRuleSensitiveInfoListParameter(PSObject data, string propertyName)
        {
            var res = new List<ExchangeTransportSensitiveInfoParameter>();
            try
            {
                var prop = GetPSObjectPropertySafe(data, propertyName);
                if (prop == null)
                {
                    return res;
                }

                // Handle collections
                var collection = prop as IEnumerable;
                if (collection != null && !(collection is string))
                {
                    foreach (var value in collection)
                    {
                        try
                        {
                            string str = value.ToString();
                            ExchangeTransportSensitiveInfoParameter item = new ExchangeTransportSensitiveInfoParameter();
                            // Strips the outer braces, splits on commas into key:value pairs and
                            // drops pairs without a colon. Quotes and spaces are then stripped and
                            // keys lowercased, so {"id":"X","minCount":"1"} gives keys id and
                            // mincount. A key repeated within one entry makes ToDictionary throw;
                            // the catch below logs that entry and skips it.
                            var pairs = (from pair in (from c in str.Trim('{').Trim('}').Split(',')
                                                       select c.Split(':')).Where(pair => pair.Length >= 2)
                                         select pair).ToDictionary(pair => pair[0].Trim('"').Trim().ToLower(), pair => pair[1].Trim('"').Trim());
#pragma warning disable CS8602 // Dereference of a possibly null reference.
                            foreach (var pair in pairs)
                            {
                                string key = pair.Key;
                                string val = pair.Value;
                                // id maps to Name and guid to Identity; any key not listed here is
                                // ignored, and fields with no matching key stay unset.
                                if (key == "id")
                                {
                                    item.Name = val;
                                }
                                else if (key == "guid")
                                {
                                    item.Identity = val;
                                }
                                else if (key == "mincount")
                                {
                                    item.MinCount = val;
                                }
                                else if (key == "maxcount")
                                {
                                    item.MaxCount = val;
                                }
                                else if (key == "minconfidence")
                                {
                                    item.MinConfidence = val;
                                }
                                else if (key == "maxconfidence")
                                {
                                    item.MaxConfidence = val;
                                }
                            }
#pragma warning restore CS8602 // Dereference of a possibly null reference.

                            res.Add(item);
                        }
                        catch (Exception e)
                        {
                            ExchangeLog.LogError($"Error on 'GetTransportRuleSensitiveInfoListParameter'. Property:'{propertyName}'.", e);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError($"Error on 'GetTransportRuleSensitiveInfoListParameter'. Property:'{propertyName}'", ex);
            }
            return res;
        }

        /// <summary>
        /// Builds one Hashtable per item for the cmdlet, holding Name and the count and confidence
        /// bounds under the keys shown. A bound is added only when it parses as an int, so
        /// non-numeric text is dropped. An item with nothing valid still contributes an empty
        /// Hashtable.
        /// </summary>
        private static List<Hashtable> BuildTransportRuleSensitiveInfoListParameter(List<ExchangeTransportSensitiveInfoParameter> data)
        {
            var res = new List<Hashtable>();
            try
            {
                if (data == null || data.Count == 0)
                {
                    return res;
                }
                foreach (var item in data)
                {
                    Hashtable hash = new Hashtable();

                    if (!string.IsNullOrWhiteSpace(item.Name))
                    {
                        hash.Add("Name", item.Name);
                    }
                    if (!string.IsNullOrWhiteSpace(item.MinCount) && int.TryParse(item.MinCount, out var minCount))
                    {
                        hash.Add("minCount", minCount);
                    }
                    if (!string.IsNullOrWhiteSpace(item.MaxCount) && int.TryParse(item.MaxCount, out var maxCount))
                    {
                        hash.Add("maxCount", maxCount);
                    }
                    if (!string.IsNullOrWhiteSpace(item.MinConfidence) && int.TryParse(item.MinConfidence, out var minConfidence))
                    {
                        hash.Add("minConfidence", minConfidence);
                    }
                    if (!string.IsNullOrWhiteSpace(item.MaxConfidence) && int.TryParse(item.MaxConfidence, out var maxConfidence))
                    {
                        hash.Add("maxConfidence", maxConfidence);
                    }

                    res.Add(hash);
                }
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError($"Error on 'BuildTransportRuleSensitiveInfoListParameter'", ex);
            }
            return res;
        }

        /// <summary>
        /// Returns each collection entry's ToString text in order; a missing or non-collection
        /// property gives an empty list.
        /// </summary>
        private List<string> GetTransportRuleIncidentReportContentProperty(PSObject data, string propertyName)
        {
            var res = new List<string>();
            try
            {
                var prop = GetPSObjectPropertySafe(data, propertyName);
                if (prop == null)
                {
                    return res;
                }

                // Handle collections
                var collection = prop as IEnumerable;
                if (collection != null && !(collection is string))
                {
                    foreach (var value in collection)
                    {
                        res.Add(value.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError($"Error on 'GetTransportRuleIncidentReportContentProperty'. Property:'{propertyName}'", ex);
            }
            return res;
        }

        /// <summary>
        /// Reads a supervision list value into the enum, ignoring case. Only the first entry is
        /// used when the property is a collection. Missing, blank or unrecognised text yields null.
        /// </summary>
        private ExchangeTransportRuleSenderRecipientSupervisionListEnum? GetTransportRuleSenderRecipientSupervisionListProperty(PSObject item, string propName)
        {
            try
            {
                var prop = GetPSObjectPropertySafe(item, propName);
                if (prop == null)
                {
                    return null;
                }

                string val = null;

                // Handle collections - take first value
                var collection = prop as IEnumerable;
                if (collection != null && !(collection is string))
                {
                    foreach (var value in collection)
                    {
                        val = value.ToString();
                        break;
                    }
                }
                else
                {
                    val = prop.ToString();
                }

                if (!string.IsNullOrWhiteSpace(val))
                {
                    if (Enum.TryParse<ExchangeTransportRuleSenderRecipientSupervisionListEnum>(val, true, out var ret))
                    {
                        return ret;
                    }
                }
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError($"Error on 'GetTransportRuleSenderRecipientSupervisionListProperty'. Property:'{propName}'", ex);
            }
            return null;
        }

        /// <summary>
        /// Like GetTransportRulePatternProperty, but blank entries are dropped before joining, and
        /// null is returned when no non-blank text remains. For example, "a", " " and "b" with
        /// linebreak false yield "a, b".
        /// </summary>
        private string GetTransportRuleWordArrayProperty(PSObject item, string propName, bool linebreak = true)
        {
            try
            {
                var prop = GetPSObjectPropertySafe(item, propName);
                if (prop == null)
                {
                    return null;
                }

                var collection = prop as IEnumerable;
                if (collection != null && !(collection is string))
                {
                    var values = new List<string>();
                    foreach (var value in collection)
                    {
                        string val = value.ToString();
                        if (!string.IsNullOrWhiteSpace(val))
                        {
                            values.Add(val);
                        }
                    }
                    return values.Count > 0 ? string.Join(linebreak ? "\r\n" : ", ", values) : null;
                }
                else
                {
                    string val = prop.ToString();
                    return string.IsNullOrWhiteSpace(val) ? null : val;
                }
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError($"Error on 'GetTransportRuleWordArrayProperty'. Property:'{propName}'", ex);
            }
            return null;
        }

        /// <summary>
        /// Joins IP range entries with CRLF or ", " like the pattern helper, but only for
        /// collections: a scalar value or an empty collection leaves i at 0 and yields null.
        /// </summary>
        private string GetTransportRuleIpRangesProperty(PSObject item, string propName, bool linebreak = true)
        {
            try
            {
                var prop = GetPSObjectPropertySafe(item, propName);
                if (prop == null)
                {
                    return null;
                }

                var res = new StringBuilder();
                int i = 0;

                // Handle collections
                var collection = prop as IEnumerable;
                if (collection != null && !(collection is string))
                {
                    foreach (var value in collection)
                    {
                        if (i > 0)
                        {
                            res.Append(linebreak ? "\r\n" : ", ");
                        }
                        res.Append(value);
                        i++;
                    }
                }

                return i > 0 ? res.ToString() : null;
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError($"Error on 'GetTransportRuleIpRangesProperty'. Property:'{propName}'", ex);
            }
            return null;
        }

        /// <summary>
        /// Converts a size property to a byte count, and "unlimited" in any case maps to -1. A form
        /// such as "10 mb (10,485,760 bytes)" is cut at the first "(" and the first space after it,
        /// then commas are removed, giving 10485760. Plain digits parse directly. Anything else,
        /// including a failed conversion, yields null.
        /// </summary>
        private long? ParseTransportRuleByteQuantifiedSizeProperty(PSObject psObject, string propName)
        {
            try
            {
                var prop = GetPSObjectPropertySafe(psObject, propName);
                if (prop == null)
                {
                    return null;
                }

                string val = prop.ToString().ToLower().Trim();
                if (val == "unlimited")
                {
                    return -1L;
                }

                // Format can be "X (Y bytes)" or just "Y"
                if (val.Contains("("))
                {
                    // Extract bytes from "X MB (Y bytes)"
                    var bytesStr = val.Split('(')[1].Split(' ')[0].Replace(",", "");
                    return Convert.ToInt64(bytesStr);
                }
                else if (long.TryParse(val, out var bytes))
                {
                    return bytes;
                }
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError($"Error on 'ParseTransportRuleByteQuantifiedSizeProperty'. Property:'{propName}'", ex);
            }
            return null;
        }

        /// <summary>
        /// Reads a spam confidence level. If the value's runtime type has a public Value property,
        /// that property is unboxed to int?, and a value that cannot be unboxed throws, is logged
        /// and gives null. Otherwise the ToString text must parse as an int.
        /// </summary>
        private int? GetTransportRuleSclValueProperty(PSObject item, string propName)
        {
            try
            {
                var prop = GetPSObjectPropertySafe(item, propName);
                if (prop == null)
                {
                    return null;
                }

                // SCL is typically an enum or an integer
                // Try to get the value property if it's an object
                var propInfo = prop.GetType().GetProperty("Value");
                if (propInfo != null)
                {
                    return (int?)propInfo.GetValue(prop);
                }

                // Try direct conversion
                if (int.TryParse(prop.ToString(), out var sclValue))
                {
                    return sclValue;
                }
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError($"Error on 'GetTransportRuleSclValueProperty'. Property:'{propName}'", ex);
            }
            return null;
        }

        /// <summary>
        /// Missing or blank text returns defaultValue, as does text that Enum.TryParse rejects;
        /// matching ignores case.
        /// </summary>
        private T? ParseTransportRuleNullableEnum<T>(PSObject item, string propName, T? defaultValue = null) where T : struct, Enum
        {
            try
            {
                var prop = GetPSObjectPropertySafe(item, propName);
                if (prop == null)
                {
                    return defaultValue;
                }

                string val = prop.ToString();
                if (string.IsNullOrWhiteSpace(val))
                {
                    return defaultValue;
                }

                if (Enum.TryParse<T>(val, true, out var result))
                {
                    return result;
                }
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError($"Error on 'ParseTransportRuleNullableEnum<{typeof(T).Name}>'. Property:'{propName}'", ex);
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns a DateTime value unchanged; other values are parsed from their text with
        /// DateTime.TryParse under the current culture. Missing or unparseable values give null.
        /// </summary>
        private DateTime? ParseTransportRuleNullableDateTime(PSObject item, string propName)
        {
            try
            {
                var prop = GetPSObjectPropertySafe(item, propName);
                if (prop == null)
                {
                    return null;
                }

                // Handle DateTime objects
                if (prop is DateTime dt)
                {
                    return dt;
                }

                // Parse string representation
                if (DateTime.TryParse(prop.ToString(), out var dateTime))
                {
                    return dateTime;
                }
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError($"Error on 'ParseTransportRuleNullableDateTime'. Property:'{propName}'", ex);
            }
            return null;
        }

        /// <summary>
        /// A missing, non-boolean or unparseable property reads as false, so callers cannot tell an
        /// absent property from an explicit false. bool.TryParse accepts "true" and "false" in any
        /// case.
        /// </summary>
        private bool GetTransportRuleBool(PSObject item, string propName)
        {
            try
            {
                var prop = GetPSObjectPropertySafe(item, propName);
                if (prop == null)
                {
                    return false;
                }

                // Handle boolean directly
                if (prop is bool b)
                {
                    return b;
                }

                // Parse string representation (true/false)
                if (bool.TryParse(prop.ToString(), out var result))
                {
                    return result;
                }
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError($"Error on 'GetTransportRuleBool'. Property:'{propName}'", ex);
            }
            return false;
        }

        /// <summary>
        /// Returns null for a missing property and for text that is empty or only whitespace;
        /// otherwise returns the text unchanged.
        /// </summary>
        private string GetTransportRuleString(PSObject item, string propName)
        {
            try
            {
                var prop = GetPSObjectPropertySafe(item, propName);
                if (prop == null)
                {
                    return null;
                }

                string val = prop.ToString();
                return string.IsNullOrWhiteSpace(val) ? null : val;
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError($"Error on 'GetTransportRuleString'. Property:'{propName}'", ex);
            }
            return null;
        }

        /// <summary>
        /// Accepts a Guid value or its text form; missing or unparseable values give Guid.Empty.
        /// </summary>
        private Guid GetTransportRuleGuid(PSObject item, string propName)
        {
            try
            {
                var prop = GetPSObjectPropertySafe(item, propName);
                if (prop == null)
                {
                    return Guid.Empty;
                }

                // Handle Guid directly
                if (prop is Guid g)
                {
                    return g;
                }

                // Parse string representation
                if (Guid.TryParse(prop.ToString(), out var result))
                {
                    return result;
                }
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError($"Error on 'GetTransportRuleGuid'. Property:'{propName}'", ex);
            }
            return Guid.Empty;
        }
        /// <summary>
        /// Inverse of GetTransportRuleWordArrayProperty. When linebreak is true it splits on CR,
        /// and Trim removes the LF left over from a CRLF join; otherwise it splits on commas. Blank
        /// parts and duplicates are dropped, so "a\r\nb\r\na" gives "a" and "b".
        /// </summary>
        private static string[] BuildTransportRuleWordArrayProperty(string str, bool linebreak = true)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(str))
                {
                    return Array.Empty<string>();
                }
                return (from o in str.Split(linebreak ? '\r' : ',')
                        select o.Trim()).Where(o => !String.IsNullOrWhiteSpace(o)).Distinct().ToArray();
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError($"Error on 'BuildTransportRuleWordArrayProperty'. Value:'{str}'", ex);
            }
            return Array.Empty<string>();
        }

        /// <summary>
        /// Splits like BuildTransportRuleWordArrayProperty. Only null or empty input is rejected up
        /// front, but whitespace-only input still ends as an empty array because each part is
        /// trimmed before the empty check. Duplicates are compared case-sensitively.
        /// </summary>
        private static string[] BuildTransportRuleMultiValuedParameter(string str, bool linebreak = true)
        {
            try
            {
                if (String.IsNullOrEmpty(str))
                {
                    return Array.Empty<string>();
                }
                return (from o in str.Split(linebreak ? '\r' : ',')
                        select o.Trim()).Where(o => !String.IsNullOrEmpty(o)).Distinct().ToArray();
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError($"Error on 'BuildTransportRuleMultiValuedParameter'. Value:'{str}'", ex);
            }
            return Array.Empty<string>();
        }

        /// <summary>
        /// Ensures a dynamic distribution group with the given name exists in the organization's
        /// unit, addressed by the canonical name derived from the distinguished name. The lookup
        /// and the creation each use their own runspace. If the lookup returns an object the method
        /// stops; if it returns nothing or throws, the error is logged and creation is attempted.
        /// </summary>
        private void AddCommonDynamicDistributionGroupForTransportRulesIfNotExist(string organizationId, string organizationDistinguishedName, string groupName)
        {
            const string cmdlbl = "AddCommonDynamicDistributionGroupForTransportRulesIfNotExist";
            string orgPath = ConvertADPathToCanonicalName(organizationDistinguishedName);

            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();

                var cmd = new Command("Get-DynamicDistributionGroup");
                cmd.Parameters.Add("Identity", groupName);
                cmd.Parameters.Add("OrganizationalUnit", orgPath);

                var results = ExecuteShellCommand(runSpace, cmd);

                // Returning inside the try still runs the finally, so the lookup runspace is
                // closed before leaving.
                if (results.FirstOrDefault() != null)
                {
                    //exists
                    return;
                }
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError($"{cmdlbl}. OrgId:'{organizationId}'. {ex}", ex);
            }
            finally
            {
                CloseRunspace(runSpace);
            }

            try
            {
                // The new group includes all recipients and uses the organization path as both its
                // recipient container and its unit, with Confirm false to suppress the prompt. A
                // failure here is logged but not raised to the caller.
                runSpace = OpenRunspace();
                var cmd = new Command("New-DynamicDistributionGroup");
                cmd.Parameters.Add("Name", groupName);
                cmd.Parameters.Add("IncludedRecipients", ExchangeDynamicDistributionGroupRecipientsType.AllRecipients.ToString());
                cmd.Parameters.Add("Confirm", false);
                cmd.Parameters.Add("RecipientContainer", orgPath);
                cmd.Parameters.Add("OrganizationalUnit", orgPath);

                ExecuteShellCommand(runSpace, cmd);
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError($"{cmdlbl}. OrgId:'{organizationId}'. {ex}", ex);
            }
            finally
            {
                CloseRunspace(runSpace);
            }
        }
        #endregion
        #endregion
    }
}
