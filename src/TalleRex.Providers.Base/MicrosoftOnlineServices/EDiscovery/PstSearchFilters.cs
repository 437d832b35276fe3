using System;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EDiscovery
{
    // Filters of an eDiscovery search over a PST archive; the address lists and keyword rules are raw text.
    public class PstSearchFilters
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public string KeywordRulesRaw { get; set; }
        public string FromAddresses { get; set; }
        public string ToCcAddresses { get; set; }
    }
}
