using System;
using System.Collections.Generic;
using System.Linq;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EDiscovery
{
    // The address and date filters of a PST search. An empty address list or a missing date bound lets every message through;
    // DateTo counts the whole day it names.
    public static class PstSearchFilterMatcher
    {
        private static readonly char[] AddressSeparators = { ',', ';', ' ', '\t', '\r', '\n' };

        public static List<string> SplitAddresses(string addresses)
        {
            return (addresses ?? string.Empty)
                .Split(AddressSeparators, StringSplitOptions.RemoveEmptyEntries)
                .Select(address => address.Trim())
                .Where(address => address.Length > 0)
                .ToList();
        }

        public static bool IsWithinDateRange(DateTime time, DateTime? dateFrom, DateTime? dateTo)
        {
            if (dateFrom.HasValue && time < dateFrom.Value) return false;
            if (dateTo.HasValue && time >= dateTo.Value.Date.AddDays(1)) return false;
            return true;
        }

        public static bool MatchesAnyAddress(string text, List<string> addresses)
        {
            if (addresses == null || addresses.Count == 0) return true;

            return text != null && addresses.Any(address => text.IndexOf(address, StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }
}
