namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EDiscovery
{
    // One keyword rule of an eDiscovery PST search: a word or phrase looked for in a message's subject and body.
    public class PstSearchKeywordRule
    {
        public string Keyword { get; set; }
    }
}
