/*
 * Turns the PSObject results of Exchange Online quarantine-policy and tenant allow/block list
 * cmdlets into provider DTOs. Text and Date read one property each and return null when the
 * property is missing, null or unreadable, so the mappers never throw on sparse objects.
 * ToQuarantinePolicy gets its permission bitmask from ParsePermissionFlags, which reads the
 * rendered "PermissionTo…" text. If that text yields nothing, it falls back to the raw numeric
 * property.
 */
using TalleRex.Base.Log;
using TalleRex.Providers.Base.ExchangeOnlineServices.EmailTriage;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Security.Authentication;
using System.Text.RegularExpressions;
using TalleRex.Base.Shell;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.ExchangeOnlineServices;

#pragma warning disable 1591
namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline
{
    public static class EmailTriageCmdletMapping
    {
        public const string PolicyTag = "PolicyQuarantineTag";
        public const string GlobalTag = "GlobalQuarantineTag";

        // EndUserQuarantinePermissions bitmask flags.
        private const int ViewHeader = 128, Download = 64, AllowSender = 32, BlockSender = 16,
            RequestRelease = 8, Release = 4, Preview = 2, Delete = 1;

        // Matches "PermissionTo<Name> : True|False" lines of the rendered permission text (any casing);
        // the 1 s match timeout guards against pathological input.
        private static readonly Regex PermissionLine = new Regex(
            @"PermissionTo(?<name>[A-Za-z]+)\s*:\s*(?<value>True|False)",
            RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant,
            TimeSpan.FromSeconds(1));

        /// <summary>
        /// defaultType fills PolicyType only when the object carries no QuarantinePolicyType. This
        /// lets a caller that ran a scoped query supply the type.
        /// </summary>
        public static ExchangeOnlineQuarantinePolicy ToQuarantinePolicy(PSObject item, string defaultType)
        {
            // The value is the policy's enabled EndUserQuarantinePermissions bitmask: prefer the rendered
            // permission text and fall back to the numeric EndUserQuarantinePermissionsValue.
            int? permissions = ParsePermissionFlags(Text(item, "EndUserQuarantinePermissions"));
            // The numeric fallback runs only when the text gave null, not when it gave 0. For
            // example, text listing only False lines gives 0, and a numeric value of 36 is then
            // ignored.
            if (permissions == null && int.TryParse(Text(item, "EndUserQuarantinePermissionsValue"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int parsed))
                permissions = parsed;

            return new ExchangeOnlineQuarantinePolicy
            {
                Identity = Text(item, "Identity"),
                Name = Text(item, "Name"),
                PolicyType = Text(item, "QuarantinePolicyType") ?? defaultType,
                EndUserQuarantinePermissionsValue = permissions,
                EsnEnabled = bool.TryParse(Text(item, "ESNEnabled"), out bool esn) && esn,
            };
        }

        /// <summary>
        /// Parses the rendered EndUserQuarantinePermissions text into the platform bitmask.
        /// Returns null when no permission lines are present (legacy numeric value governs), 0 when
        /// permission lines are present but none are enabled (a valid "no permissions" policy flag value).
        /// </summary>
        public static int? ParsePermissionFlags(string text)
        {
            // Null or blank text returns null, not 0, so the numeric value can still apply.
            if (string.IsNullOrWhiteSpace(text)) return null;
            int flags = 0;
            bool found = false;
            try
            {
                // Matches is evaluated lazily during enumeration, so a timeout can surface inside
                // this loop, which is why the whole loop sits in the try.
                foreach (Match m in PermissionLine.Matches(text))
                {
                    found = true;
                    // A False line still sets found, which is what separates "no permissions" (0)
                    // from "no permission text" (null).
                    if (!string.Equals(m.Groups["value"].Value, bool.TrueString, StringComparison.OrdinalIgnoreCase)) continue;
                    // The name group is greedy, so "PermissionToRequestRelease" captures
                    // "RequestRelease" and sets only 8, never Release (4). Unknown names add
                    // nothing, and repeated lines are harmless under OR. For example, Preview True
                    // and Delete True give 2 | 1 = 3.
                    switch (m.Groups["name"].Value.ToLowerInvariant())
                    {
                        case "viewheader": flags |= ViewHeader; break;
                        case "download": flags |= Download; break;
                        case "allowsender": flags |= AllowSender; break;
                        case "blocksender": flags |= BlockSender; break;
                        case "requestrelease": flags |= RequestRelease; break;
                        case "release": flags |= Release; break;
                        case "preview": flags |= Preview; break;
                        case "delete": flags |= Delete; break;
                    }
                }
            }
            catch (RegexMatchTimeoutException)
            {
                // Flags gathered before the timeout are discarded, so partial matches never yield
                // a partial mask.
                return null; // pathological input: fall back to the legacy numeric value
            }
            return found ? flags : (int?)null;
        }

        public static ExchangeOnlineTenantAllowBlockListItem ToTenantAllowBlockListItem(PSObject item, string listType)
        {
            DateTime? expires = Date(item, "ExpirationDate");
            // Only a positive integer counts as RemoveAfter. 0, negatives and unparsable text all
            // become null.
            int? remove = int.TryParse(Text(item, "RemoveAfter"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int ra) && ra > 0 ? ra : (int?)null;
            return new ExchangeOnlineTenantAllowBlockListItem
            {
                Identity = Text(item, "Identity"),
                Value = Text(item, "Value"),
                Action = Text(item, "Action"),
                ListType = Text(item, "ListType") ?? listType,
                ListSubType = Text(item, "ListSubType"),
                ExpirationDate = expires,
                NoExpiration = expires == null && remove == null,
                LastUsedDate = Date(item, "LastUsedDate"),
                RemoveAfter = remove,
                Notes = Text(item, "Notes"),
                LastModifiedDateTime = Date(item, "LastModifiedDateTime"),
            };
        }

        /// <summary>
        /// A missing property gives a null indexer result, and any exception from reading or
        /// converting is swallowed. The invariant culture keeps numbers and dates formatted the
        /// same on every host locale.
        /// </summary>
        public static string Text(PSObject item, string name)
        {
            try
            {
                object value = item.Properties[name]?.Value;
                return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            catch
            {
                return null;
            }
        }

        public static DateTime? Date(PSObject item, string name)
        {
            try
            {
                object value = item.Properties[name]?.Value;
                if (value == null)
                    return null;
                // An Unspecified value is relabelled as UTC without shifting its clock time. A
                // Local value is converted, and a Utc value is returned unchanged.
                if (value is DateTime dateTime)
                    return dateTime.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(dateTime, DateTimeKind.Utc) : dateTime.ToUniversalTime();
                // A string with no offset is taken as UTC, and one with an offset is shifted to
                // UTC. Unparsable text gives null.
                return DateTime.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture,
                    DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime parsed) ? parsed : (DateTime?)null;
            }
            catch
            {
                return null;
            }
        }
    }
}
