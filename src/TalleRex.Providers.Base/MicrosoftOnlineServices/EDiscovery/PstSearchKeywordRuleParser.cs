using System;
using System.Collections.Generic;
using System.Linq;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EDiscovery
{
    // Reads the keyword rules of a PST search (one per line, blank lines skipped) and matches a message against them:
    // with no rules every message matches, otherwise one rule's keyword must occur in the subject or body (case-insensitive).
    public static class PstSearchKeywordRuleParser
    {
        public static List<PstSearchKeywordRule> Parse(IEnumerable<string> lines)
        {
            return (lines ?? Enumerable.Empty<string>())
                .Where(line => !string.IsNullOrWhiteSpace(line))
                .Select(line => new PstSearchKeywordRule { Keyword = line.Trim() })
                .ToList();
        }

        public static bool IsMatch(string subject, string body, List<PstSearchKeywordRule> rules)
        {
            if (rules == null || rules.Count == 0) return true;

            return rules.Any(rule => Contains(subject, rule.Keyword) || Contains(body, rule.Keyword));
        }

        private static bool Contains(string text, string keyword) =>
            text != null && text.IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0;
    }
}
