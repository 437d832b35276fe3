/*
 * Reads and writes IIS URL Rewrite rules through a Microsoft.Web.Administration ServerManager.
 * Each write method opens its own ServerManager, checks that RewriteModule is registered, edits
 * the system.webServer/rewrite/rules collection, builds each rule with ConfigureRule and
 * ConfigureConditions, and then commits. SetUrlRewriteRules clears every existing rule first. The
 * two "common" variants replace same-named rules and keep the rest, working either on the virtual
 * directory's configuration or on the site's location in applicationHost.config.
 * GetUrlRewriteRules uses a ServerManager supplied by the caller and rebuilds the model objects
 * from the stored elements through GetConditions, GetServerVariables and GetAction.
 */
using System.Collections;
using System.Globalization;
using Microsoft.Web.Administration;
using TalleRex.Core.Providers.Web.IIs.Common;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Core.Providers.Web.IIs.WebObjects;

/// <summary>
/// Provides configuration access to IIS URL Rewrite rule capabilities contained within web virtual directories.
/// </summary>
[global::System.Runtime.Versioning.SupportedOSPlatform("windows")]
public class UrlRewriteModuleService : ConfigurationModuleService
{
    #region Constants

    /// <summary>
    /// These attribute names are used on both the write and read paths, so both sides use the same
    /// spelling.
    /// </summary>
    private const string Negate = "negate";
    private const string StopProcessing = "stopProcessing";

    #endregion Constants

    #region Methods

    /// <summary>
    /// Sets the URL rewrite rules.
    /// </summary>
    /// <param name="virtualDir">The virtual dir.</param>
    public void SetUrlRewriteRules(WebVirtualDirectory virtualDir)
    {
        // The manager is disposed when the method ends. Nothing is persisted until CommitChanges,
        // so an early return leaves the configuration untouched.
        using var srvman = GetServerManager();

        // If RewriteModule is not registered globally, the method returns without changing
        // anything.
        if (!CheckUrlRewriteIsInstalled(srvman))
        {
            return;
        }

        // With a null virtualDir the path passed here is null, and the rule list below falls back
        // to empty, so the net effect is that all rules are cleared.
        var configuration = srvman.GetWebConfiguration(virtualDir?.FullQualifiedPath);
        var section = configuration.GetSection("system.webServer/rewrite/rules").GetCollection();

        // Removing from the end keeps the remaining indices valid. With 3 rules it removes index
        // 2, then 1, then 0, whereas a forward loop would shift elements past the counter.
        for (var count = section.Count - 1; count >= 0; count--)
        {
            section.RemoveAt(count);
        }

        var rules = virtualDir?.UrlRewriteRules ?? [];

        foreach (var urlRewriteRule in rules)
        {
            ConfigureRule(section, urlRewriteRule);
        }

        srvman.CommitChanges();
    }

    /// <summary>
    /// Merges the virtual directory's rules into its existing collection. Each incoming rule
    /// replaces one with the same name (compared case-insensitively), rules with other names stay,
    /// and the new element is appended at the end, so a replaced rule moves to the last position in
    /// evaluation order.
    /// </summary>
    public void SetCommonUrlRewriteRules(WebVirtualDirectory virtualDir)
    {
        using var srvman = GetServerManager();

        if (!CheckUrlRewriteIsInstalled(srvman))
        {
            return;
        }

        var configuration = srvman.GetWebConfiguration(virtualDir?.FullQualifiedPath);
        var section = configuration.GetSection("system.webServer/rewrite/rules").GetCollection();

        var rules = virtualDir?.UrlRewriteRules ?? [];

        foreach (var urlRewriteRule in rules)
        {
            //Remove existing commont rule before configure
            var existingCommonRule = section.FirstOrDefault(r =>
                r["name"].ToString().Equals(urlRewriteRule.Name, StringComparison.OrdinalIgnoreCase));

            // Only the first same-named element is removed before the new one is added.
            if (existingCommonRule is not null)
            {
                section.Remove(existingCommonRule);
            }

            ConfigureRule(section, urlRewriteRule);
        }

        srvman.CommitChanges();
    }
    /// <summary>
    /// Builds one detached rule element from the model, fills in its match, conditions,
    /// serverVariables and action, and adds it to the collection only at the end. All three write
    /// methods share it.
    /// </summary>
    private static void ConfigureRule(ConfigurationElementCollectionBase<ConfigurationElement> rules, UrlRewriteRule urlRewriteRule)
    {
        var ruleElement = rules.CreateElement("rule");
        ruleElement["name"] = urlRewriteRule.Name;
        // Enum values are written with ToString, and GetUrlRewriteRules parses them back
        // case-insensitively, so enum member names must match the schema's values.
        ruleElement["patternSyntax"] = urlRewriteRule.MatchThePatternType.ToString();

        var matchElement = ruleElement.GetChildElement("match");
        matchElement["url"] = urlRewriteRule.Pattern;
        matchElement["ignoreCase"] = urlRewriteRule.IgnoreCase;
        matchElement[Negate] = urlRewriteRule.NegateThePattern;

        ConfigureConditions(ruleElement, urlRewriteRule);

        var settings = ruleElement.GetCollection("serverVariables");

        foreach (var serverVariable in urlRewriteRule.ServerVariables)
        {
            // A server variable with an empty name or value is dropped, so it will not come back
            // when the rule is read.
            if (string.IsNullOrEmpty(serverVariable.Name) || string.IsNullOrEmpty(serverVariable.Value))
            {
                continue;
            }

            var variable = settings.CreateElement("set");
            variable["name"] = serverVariable.Name;
            variable["value"] = serverVariable.Value;
            variable["replace"] = serverVariable.ReplaceExistingValue;
            settings.Add(variable);
        }

        var actionElement = ruleElement.GetChildElement("action");
        actionElement["type"] = urlRewriteRule.ActionType.ToString();

        // stopProcessing follows the model only for Rewrite and Custom. Redirect, AbortRequest and
        // any other action type force it to true.
        switch (urlRewriteRule.ActionType)
        {
            // Rewrite is the only case that writes logRewrittenUrl.
            case UrlRewriteActionTypes.Rewrite:
                actionElement["url"] = urlRewriteRule.ActionUrl;
                actionElement["appendQueryString"] = urlRewriteRule.AppendQueryString;
                actionElement["logRewrittenUrl"] = urlRewriteRule.LogRewrittenUrl;
                ruleElement[StopProcessing] = urlRewriteRule.StopProcessing;
                break;

            case UrlRewriteActionTypes.Custom:
                ruleElement[StopProcessing] = urlRewriteRule.StopProcessing;
                break;

            case UrlRewriteActionTypes.Redirect:
                actionElement["url"] = urlRewriteRule.ActionUrl;
                actionElement["appendQueryString"] = urlRewriteRule.AppendQueryString;
                actionElement["redirectType"] = urlRewriteRule.RedirectType.ToString();
                ruleElement[StopProcessing] = true;
                break;

            // AbortRequest writes the status fields and no url.
            case UrlRewriteActionTypes.AbortRequest:
                actionElement["statusCode"] = urlRewriteRule.StatusCode;
                actionElement["subStatusCode"] = urlRewriteRule.SubStatusCode;
                actionElement["statusReason"] = urlRewriteRule.StatusReason;
                actionElement["statusDescription"] = urlRewriteRule.StatusDescription;
                ruleElement[StopProcessing] = true;
                break;

            default:
                ruleElement[StopProcessing] = true;
                break;
        }

        rules.Add(ruleElement);
    }

    /// <summary>
    /// Fills the rule's conditions collection. The grouping and trackAllCaptures flags go on the
    /// collection itself, then one add element is created for each condition with a non-empty
    /// Input. Each paired match type (for example IsDirectory and IsNotDirectory) is stored as a
    /// single base matchType plus the negate flag.
    /// </summary>
    private static void ConfigureConditions(ConfigurationElement ruleElement, UrlRewriteRule urlRewriteRule)
    {
        var conditions = ruleElement.GetCollection("conditions");

        conditions["logicalGrouping"] = urlRewriteRule.ConditionGroupingType.ToString();
        conditions["trackAllCaptures"] = urlRewriteRule.TrackAllCaptures;

        foreach (var condition in urlRewriteRule.Conditions)
        {
            if (string.IsNullOrEmpty(condition.Input))
            {
                continue;
            }

            var element = conditions.CreateElement("add");
            element["input"] = condition.Input;

            switch (condition.MatchType)
            {
                case UrlRewriteConditionMatchTypes.Matches:
                case UrlRewriteConditionMatchTypes.DoesNotMatch:
                    // Both Matches and DoesNotMatch are stored as Matches. Negate is set whenever
                    // the MatchType's underlying value is not 0.
                    element["matchType"] = UrlRewriteConditionMatchTypes.Matches.ToString();
                    element[Negate] = condition.MatchType != 0;
                    break;
                case UrlRewriteConditionMatchTypes.IsDirectory:
                case UrlRewriteConditionMatchTypes.IsNotDirectory:
                    element["matchType"] = UrlRewriteConditionMatchTypes.IsDirectory.ToString();
                    // Negate becomes true for IsNotDirectory and false for IsDirectory.
                    element[Negate] = condition.MatchType != UrlRewriteConditionMatchTypes.IsDirectory;
                    break;
                case UrlRewriteConditionMatchTypes.IsFile:
                case UrlRewriteConditionMatchTypes.IsNotFile:
                    // This continue applies to the foreach, so an IsFile or IsNotFile condition
                    // without a pattern is never added. This branch writes no matchType attribute.
                    if (string.IsNullOrEmpty(condition.Pattern)) continue;

                    element[Negate] = condition.MatchType != UrlRewriteConditionMatchTypes.IsFile;
                    element["pattern"] = condition.Pattern;
                    element["ignoreCase"] = condition.IgnoreCase;
                    break;
                default:
                    // Any other match type keeps only input and an explicit negate of false.
                    element[Negate] = false;
                    break;
            }

            conditions.Add(element);
        }
    }

    /// <summary>
    /// Performs the same replace-by-name merge as SetCommonUrlRewriteRules, but against
    /// applicationHost.config at the location path for iisSiteName. A missing or null name
    /// attribute is treated as no match instead of being dereferenced.
    /// </summary>
    public void SetCommonUrlRewriteRulesForSite(string iisSiteName, IEnumerable<UrlRewriteRule> rules)
    {
        using var srvman = GetServerManager();

        if (!CheckUrlRewriteIsInstalled(srvman))
        {
            return;
        }

        var siteConfiguration = srvman.GetApplicationHostConfiguration();
        var section = siteConfiguration.GetSection("system.webServer/rewrite/rules", iisSiteName).GetCollection();

        foreach (var rule in rules)
        {
            var existingCommonRule = section.FirstOrDefault(r =>
                r["name"]?.ToString()?.Equals(rule.Name, StringComparison.OrdinalIgnoreCase) ?? false);

            if (existingCommonRule is not null)
            {
                section.Remove(existingCommonRule);
            }

            ConfigureRule(section, rule);
        }

        srvman.CommitChanges();
    }

    /// <summary>
    /// Reads the virtual directory's rules into a new array assigned to virtualDir.UrlRewriteRules.
    /// The caller owns srvman and its lifetime, and nothing is committed. With a null argument or
    /// no RewriteModule, UrlRewriteRules keeps its previous value.
    /// </summary>
    public void GetUrlRewriteRules(ServerManager srvman, WebVirtualDirectory virtualDir)
    {
        if (srvman == null || virtualDir == null || !CheckUrlRewriteIsInstalled(srvman))
        {
            return;
        }

        var configuration = srvman.GetWebConfiguration(virtualDir.FullQualifiedPath);
        var section = configuration.GetSection("system.webServer/rewrite/rules").GetCollection();

        var urlRewriteRules = new List<UrlRewriteRule>();

        foreach (var ruleElement in section)
        {
            var urlRewriteRule = new UrlRewriteRule();

            urlRewriteRule.Name = ruleElement.GetAttributeValue("name").ToString() ?? string.Empty;

            // Parses patternSyntax case-insensitively, mirroring the ToString written by
            // ConfigureRule.
            Enum.TryParse(typeof(UrlRewritePatternTypes), ruleElement.GetAttributeValue("patternSyntax").ToString(), true,
                out var matchEnum);
            urlRewriteRule.MatchThePatternType = (UrlRewritePatternTypes)matchEnum;

            var match = ruleElement.GetChildElement("match");

            // Boolean attributes are copied only when they parse, so otherwise the new
            // UrlRewriteRule keeps its default value.
            if (bool.TryParse(match.GetAttributeValue(Negate).ToString(), out var negateThePattern))
            {
                urlRewriteRule.NegateThePattern = negateThePattern;
            }

            urlRewriteRule.Pattern = match.GetAttributeValue("url").ToString() ?? string.Empty;

            if (bool.TryParse(match.GetAttributeValue("ignoreCase").ToString(), out var ignoreCase))
            {
                urlRewriteRule.IgnoreCase = ignoreCase;
            }

            // Conditions, server variables and action are each read from their own child of the
            // same rule element and filled into the same model.
            GetConditions(urlRewriteRule, ruleElement);

            GetServerVariables(urlRewriteRule, ruleElement);

            GetAction(urlRewriteRule, ruleElement);

            urlRewriteRules.Add(urlRewriteRule);
        }

        // The list is copied into a fresh array, so the previous rule array on the directory is
        // replaced, not appended to.
        virtualDir.UrlRewriteRules = [.. urlRewriteRules];
    }

    /// <summary>
    /// Restores the grouping type, each condition and trackAllCaptures from the rule's conditions
    /// collection, replacing the model's Conditions array.
    /// </summary>
    private static void GetConditions(UrlRewriteRule urlRewriteRule, ConfigurationElement rule)
    {
        var conditions = rule.GetCollection("conditions");

        Enum.TryParse(typeof(UrlRewriteConditionGroupingTypes),
            conditions.GetAttributeValue("logicalGrouping").ToString(), true, out var modeEnum);

        urlRewriteRule.ConditionGroupingType = (UrlRewriteConditionGroupingTypes)modeEnum;


        var urlRewriteConditions = new List<UrlRewriteCondition>();
        foreach (var condition in conditions)
        {
            var urlRewriteCondition = new UrlRewriteCondition();

            urlRewriteCondition.Input = condition.GetAttributeValue("input").ToString() ?? string.Empty;

            // The raw matchType text is compared against "0" and "1" in GetConditionMatchType.
            var matchType = condition.GetAttributeValue("matchType").ToString();
            // Unlike the other flags, negate uses bool.Parse rather than TryParse, so any text
            // other than true or false raises a FormatException and aborts the read.
            var negate = bool.Parse(condition.GetAttributeValue(Negate).ToString());
            urlRewriteCondition.MatchType = GetConditionMatchType(matchType, negate);

            urlRewriteCondition.Input = condition.GetAttributeValue("input").ToString() ?? string.Empty;

            urlRewriteCondition.Pattern = condition.GetAttributeValue("pattern").ToString() ?? string.Empty;

            if (bool.TryParse(condition.GetAttributeValue("ignoreCase").ToString(), out var ignoreCase))
            {
                urlRewriteCondition.IgnoreCase = ignoreCase;
            }

            urlRewriteConditions.Add(urlRewriteCondition);
        }

        urlRewriteRule.Conditions = [.. urlRewriteConditions];

        if (bool.TryParse(conditions.GetAttributeValue("trackAllCaptures").ToString(), out var trackAllCaptures))
        {
            urlRewriteRule.TrackAllCaptures = trackAllCaptures;
        }
    }

    /// <summary>
    /// Maps the stored matchType text and the negate flag back to one model value. "0" gives IsFile
    /// or IsNotFile, "1" gives Matches or DoesNotMatch, and any other text gives IsDirectory or
    /// IsNotDirectory. For example, ("1", true) returns DoesNotMatch and ("2", false) returns
    /// IsDirectory.
    /// </summary>
    private static UrlRewriteConditionMatchTypes GetConditionMatchType(string matchType, bool negate)
    {
        if (matchType == "0" && negate == false)
            return UrlRewriteConditionMatchTypes.IsFile;

        if (matchType == "0" && negate == true)
            return UrlRewriteConditionMatchTypes.IsNotFile;

        if (matchType == "1" && negate == false)
            return UrlRewriteConditionMatchTypes.Matches;

        if (matchType == "1" && negate == true)
            return UrlRewriteConditionMatchTypes.DoesNotMatch;

        return
            negate == false
                ? UrlRewriteConditionMatchTypes.IsDirectory
                : UrlRewriteConditionMatchTypes.IsNotDirectory;
    }

    /// <summary>
    /// Reads every set element, with no empty-value filtering, and replaces the model's
    /// ServerVariables array.
    /// </summary>
    private static void GetServerVariables(UrlRewriteRule urlRewriteRule, ConfigurationElement rule)
    {
        var serverVariablesList = new List<UrlRewriteServerVariable>();

        foreach (var variable in rule.GetCollection("serverVariables"))
        {
            var urlRewriteServerVariable = new UrlRewriteServerVariable();

            urlRewriteServerVariable.Name = variable.GetAttributeValue("name").ToString() ?? string.Empty;

            urlRewriteServerVariable.Value = variable.GetAttributeValue("value").ToString() ?? string.Empty;

            if (bool.TryParse(variable.GetAttributeValue("replace").ToString(), out var replace))
            {
                urlRewriteServerVariable.ReplaceExistingValue = replace;
            }

            serverVariablesList.Add(urlRewriteServerVariable);
        }

        urlRewriteRule.ServerVariables = [.. serverVariablesList];
    }

    /// <summary>
    /// Reads every action attribute regardless of the action type. Attributes that a given type
    /// does not use come back as their parsed or default values.
    /// </summary>
    private static void GetAction(UrlRewriteRule urlRewriteRule, ConfigurationElement rule)
    {
        var action = rule.GetChildElement("action");

        Enum.TryParse(typeof(UrlRewriteActionTypes), action.GetAttributeValue("type").ToString(), true, out var type);
        urlRewriteRule.ActionType = (UrlRewriteActionTypes)type;

        urlRewriteRule.ActionUrl = action.GetAttributeValue("url").ToString();

        if (bool.TryParse(action.GetAttributeValue("appendQueryString").ToString(), out var appendQueryString))
        {
            urlRewriteRule.AppendQueryString = appendQueryString;
        }

        if (bool.TryParse(action.GetAttributeValue("logRewrittenUrl").ToString(), out var logRewrittenUrl))
        {
            urlRewriteRule.LogRewrittenUrl = logRewrittenUrl;
        }

        // stopProcessing is read from the rule element, not from the action, because that is where
        // ConfigureRule writes it.
        if (bool.TryParse(rule.GetAttributeValue(StopProcessing).ToString(), out var stopProcessing))
        {
            urlRewriteRule.StopProcessing = stopProcessing;
        }

        Enum.TryParse(typeof(UrlRewriteRedirectTypes), action.GetAttributeValue("redirectType").ToString(), true, out var redirect);
        urlRewriteRule.RedirectType = (UrlRewriteRedirectTypes)redirect;

        var status = 0;
        // When parsing fails, TryParse sets the out value to 0, so StatusCode becomes 0 regardless
        // of the initial assignment.
        int.TryParse(action.GetAttributeValue("statusCode").ToString(), CultureInfo.InvariantCulture, out status);
        urlRewriteRule.StatusCode = status;

        var subStatusCode = 0;
        int.TryParse(action.GetAttributeValue("subStatusCode").ToString(), CultureInfo.InvariantCulture, out subStatusCode);
        urlRewriteRule.SubStatusCode = subStatusCode;

        urlRewriteRule.StatusReason = action.GetAttributeValue("statusReason").ToString() ?? string.Empty;

        urlRewriteRule.StatusDescription = action.GetAttributeValue("statusDescription").ToString() ?? string.Empty;
    }

    /// <summary>
    /// Returns true when applicationHost.config's globalModules list contains an entry named
    /// RewriteModule (compared case-insensitively). A null manager, or no such entry, gives false.
    /// Each of the other public methods calls this before touching the rewrite section.
    /// </summary>
    public static bool CheckUrlRewriteIsInstalled(ServerManager srvman)
    {
        if (srvman is null)
        {
            return false;
        }

        var serverConfiguration = srvman.GetApplicationHostConfiguration();

        var section = serverConfiguration.GetSection("system.webServer/globalModules");

        foreach (var module in section.GetCollection())
        {
            if (module.GetAttributeValue("name").ToString().Equals("RewriteModule", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    #endregion Methods
}
