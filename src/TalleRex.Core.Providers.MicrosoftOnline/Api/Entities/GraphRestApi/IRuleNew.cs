namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune
{
    /// <summary>
    /// A detection or requirement rule of a new Win32 app (script, file system or registry rule);
    /// each serializes its own @odata.type.
    /// </summary>
    public interface IRuleNew
    {
        RuleNewRuleType RuleType { get; set; }
    }
}
