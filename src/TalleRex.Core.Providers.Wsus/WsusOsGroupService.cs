/*
 * Maps free-text operating system descriptions to WsusOsGroup values, and those values to display
 * names. GetOsGroup finds a group by substring matching on a trimmed, lowercased description. The
 * public string overload passes that result to the private switch that produces the name. The map
 * and array methods run every enum value through the same switch. No state is kept between calls.
 */
using TalleRex.Providers.Base.Wsus;
using System;
using System.Collections.Generic;

namespace TalleRex.Core.Providers.Wsus
{
    public class WsusOsGroupService
    {
        public string GetOsGroupName(string osDescription)
        {
            // A null or empty description throws from GetOsGroup instead of returning null here;
            // null is returned only when no pattern matches.
            WsusOsGroup? group = GetOsGroup(osDescription);
            if (group == null)
            {
                return null;
            }
            return GetOsGroupName(group.Value);
        }

        public Dictionary<WsusOsGroup, string> GetOsGroupNamesMap()
        {
            Array all = Enum.GetValues(typeof(WsusOsGroup));
            Dictionary<WsusOsGroup, string> r = new Dictionary<WsusOsGroup, string> { };
            // Values come from Enum.GetValues, which orders them by underlying value, so the map
            // and the array below list groups in that order.
            foreach (WsusOsGroup item in all)
            {
                r.Add(item, GetOsGroupName(item));
            }
            return r;
        }

        public string[] GetAllOsGroupNames()
        {
            Array all = Enum.GetValues(typeof(WsusOsGroup));
            List<string> r = new List<string> { };
            foreach (WsusOsGroup item in all)
            {
                // Names come from the same switch as the map, so both methods agree for every
                // value.
                r.Add(GetOsGroupName(item));
            }
            return r.ToArray();
        }

        private string GetOsGroupName(WsusOsGroup group)
        {
            switch (group)
            {
                case WsusOsGroup.Windows7: return "Windows 7";
                case WsusOsGroup.Windows8: return "Windows 8";
                case WsusOsGroup.Windows10: return "Windows 10";
                case WsusOsGroup.Windows11: return "Windows 11";
                case WsusOsGroup.Windows2008R2: return "Windows Server 2008 R2";
                case WsusOsGroup.Windows2012: return "Windows Server 2012";
                case WsusOsGroup.Windows2012R2: return "Windows Server 2012 R2";
                case WsusOsGroup.Windows2016: return "Windows Server 2016";
                case WsusOsGroup.Windows2019: return "Windows Server 2019";
                case WsusOsGroup.Windows2022: return "Windows Server 2022";
                // Any enum value without a case here is named by its identifier.
                default: return group.ToString();
            }
        }

        public WsusOsGroup? GetOsGroup(string osDescription)
        {
            if (string.IsNullOrEmpty(osDescription))
            {
                // A whitespace-only string passes this check, trims to empty, matches nothing and
                // returns null.
                throw new ArgumentNullException(nameof(osDescription));
            }

            // Normalize the input to lowercase to avoid case sensitivity issues
            osDescription = osDescription.Trim().ToLowerInvariant();

            // Checks run in this order, so more specific strings come before their prefixes. For
            // example, "Microsoft Windows Server 2012 R2 Standard" contains both "windows server
            // 2012 r2" and "windows server 2012", and the earlier check returns Windows2012R2.
            if (osDescription.Contains("windows 11"))
            {
                return WsusOsGroup.Windows11;
            }
            else if (osDescription.Contains("windows 10"))
            {
                return WsusOsGroup.Windows10;
            }
            else if (osDescription.Contains("windows 8.1") || osDescription.Contains("windows 8"))
            {
                return WsusOsGroup.Windows8;
            }
            else if (osDescription.Contains("windows 7"))
            {
                return WsusOsGroup.Windows7;
            }
            else if (osDescription.Contains("windows server 2022"))
            {
                return WsusOsGroup.Windows2022;
            }
            else if (osDescription.Contains("windows server 2019"))
            {
                return WsusOsGroup.Windows2019;
            }
            else if (osDescription.Contains("windows server 2016"))
            {
                return WsusOsGroup.Windows2016;
            }
            else if (osDescription.Contains("windows server 2012 r2"))
            {
                return WsusOsGroup.Windows2012R2;
            }
            else if (osDescription.Contains("windows server 2012"))
            {
                return WsusOsGroup.Windows2012;
            }
            else if (osDescription.Contains("windows server 2008 r2"))
            {
                return WsusOsGroup.Windows2008R2;
            }

            // Descriptions that match none of the patterns above, such as "windows server 2008"
            // without "r2", end here.
            return null;
        }
    }
}
