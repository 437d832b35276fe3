/*
 * Deploys sensitivity label settings and label policies through PowerShell commands run by
 * _ippsRunspaceCache, and wraps the SharePoint Online operations exposed by the service.
 * ApplyLabelSettings sends separate Set-Label commands for footer and encryption.
 * CreateOrUpdateLabelPolicy reads the tenant's labels with Get-Label, mapped by
 * MapPsObjectToLabel, then adds missing labels to an existing policy or creates a new one. If
 * creation names labels that do not exist, ExtractLabelNamesFromError and FilterZombieLabels drop
 * those labels for a single retry. Each SharePoint method builds a fresh SharePointOnlineApiClient
 * from a URL derived from the admin username and from credentials built by
 * GetApplicationCredentials, and disposes it before returning.
 */
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Security.Cryptography.X509Certificates;
using TalleRex.Base.Extensions;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Core.Providers.MicrosoftOnline.SecurityCompliance;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SensitivityLabels;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.SharePointOnlineServices;

namespace TalleRex.Core.Providers.MicrosoftOnline;

public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices
{
    /// <summary>
    /// Records failures in result instead of throwing, so one failed label never stops the caller
    /// from processing the next definition. Footer and encryption go out as two separate Set-Label
    /// calls, so a failed footer does not prevent encryption from being attempted, and the reverse.
    /// </summary>
    private void ApplyLabelSettings(
        ExchangeOnlineCredentialsCore credentials,
        SensitivityLabelDefinition def,
        string tenantDomain,
        SensitivityLabelDeploymentResult result)
    {
        // Apply Content Marking Footer 
        if (def.FooterEnabled)
        {
            // Any exception from the footer command is turned into a warning and a result error.
            // Execution then continues to the encryption block.
            try
            {
                Command cmd = new		("Set-Label");
                // The label is identified by def.Name under the parameter name held in
                // IdentityControlCategory; the same key is used for every Set-Label and
                // Set-LabelPolicy command in this file.
                cmd.Parameters.Add(IdentityControlCategory, def.Name);
                cmd.Parameters.Add("ApplyContentMarkingFooterEnabled", true);
                cmd.Parameters.Add("ApplyContentMarkingFooterText", def.FooterText);
                cmd.Parameters.Add("ApplyContentMarkingFooterFontSize", def.FooterFontSize);
                cmd.Parameters.Add("ApplyContentMarkingFooterFontColor", def.FooterFontColor);
                cmd.Parameters.Add("ApplyContentMarkingFooterAlignment", def.FooterAlignment);
                cmd.Parameters.Add("ApplyContentMarkingFooterMargin", def.FooterMargin);

                _ippsRunspaceCache.ExecuteShellCommandsWithException(
                    credentials, cmd);
            }
            catch (Exception ex)
            {
                string warning = $"Failed to apply footer to " +
                    $"'{def.Name}': {ex.Message}";
                Log.WriteWarning(warning);
                result.AddError(warning);
            }
        }

        // Apply Encryption
        if (def.EncryptionEnabled)
        {
            try
            {
                // A new command is built here rather than reusing the footer one, so the
                // encryption call carries only the identity plus encryption parameters.
                Command cmd = new("Set-Label");
                cmd.Parameters.Add(IdentityControlCategory, def.Name);
                cmd.Parameters.Add("EncryptionEnabled", true);
                cmd.Parameters.Add("EncryptionProtectionType", def.EncryptionProtectionType);

                // Each optional switch or value is added only when set, so unset options are left
                // out of the command entirely rather than sent as false or empty.
                if (def.EncryptionDoNotForward)
                {
                    cmd.Parameters.Add("EncryptionDoNotForward", true);
                }
                if (def.EncryptionPromptUser)
                {
                    cmd.Parameters.Add("EncryptionPromptUser", true);
                }
                if (!string.IsNullOrEmpty(def.EncryptionRightsDefinitions))
                {
                    // Expand {TenantDomain} placeholder in the rights definitions
                    string rights = def.EncryptionRightsDefinitions.Replace(
                        $"{{TenantDomain}}", tenantDomain);
                    // The doubled braces in the interpolated string produce the literal text
                    // {TenantDomain}. For example, a definition such as "{TenantDomain}:VIEW"
                    // becomes "contoso.com:VIEW" when tenantDomain is contoso.com.
                    cmd.Parameters.Add("EncryptionRightsDefinitions", rights);
                }
                if (!string.IsNullOrEmpty(def.EncryptionContentExpiredOnDateInDaysOrNever))
                {
                    cmd.Parameters.Add(
                        "EncryptionContentExpiredOnDateInDaysOrNever",
                        def.EncryptionContentExpiredOnDateInDaysOrNever);
                }
                // Zero or negative day counts are treated as not configured, and the parameter is
                // omitted.
                if (def.EncryptionOfflineAccessDays > 0)
                {
                    cmd.Parameters.Add(
                        "EncryptionOfflineAccessDays",
                        def.EncryptionOfflineAccessDays);
                }
                
                _ippsRunspaceCache.ExecuteShellCommandsWithException(credentials, cmd);
            }
            catch (Exception ex)
            {
                // The generic warning is always recorded first. The RMS-specific guidance below is
                // added as a second error, so the caller sees both.
                string warning = $"Failed to apply encryption to " +
                    $"'{def.Name}': {ex.Message}";
                Log.WriteWarning(warning);
                result.AddError(warning);

                // If encryption fails due to RMS not being available,
                // give a helpful message so the admin can re-deploy
                // once provisioning is complete.
                if (ex.Message.Contains("RmsInactive",
                        StringComparison.OrdinalIgnoreCase) ||
                    ex.Message.Contains("RmsTenantNotFoundException",
                        StringComparison.OrdinalIgnoreCase) ||
                    ex.Message.Contains("not found in Azure RMS",
                        StringComparison.OrdinalIgnoreCase))
                {
                    // The match is on message text, compared case-insensitively. An RMS failure
                    // reported with other wording gets only the generic warning above.
                    result.AddError("Azure RMS is not yet available for " +
                        "this tenant. If an E3/E5 license was recently " +
                        "assigned, please wait 15-60 minutes for RMS " +
                        "provisioning to complete and try again. " +
                        "If the issue persists, run Enable-AipService " +
                        "in PowerShell.");
                }
            }
        }
    }

    /// <summary>
    /// Publishes every label the tenant returns under policyName. An existing policy only gains
    /// labels it lacks; otherwise a new policy scoped to ExchangeLocation All is created. Outcome
    /// flags and errors go into result, and no exception escapes this method.
    /// </summary>
    private void CreateOrUpdateLabelPolicy(
        ExchangeOnlineCredentialsCore credentials,
        string policyName,
        SensitivityLabelDeploymentResult result)
    {
        // The outer try covers the Get-Label and Get-LabelPolicy reads as well as the create and
        // update paths. A failure in the retry inside the inner catch also lands in the outer
        // handlers.
        try
        {
            // Collect all current label names from the tenant
            string[] labelNames = 
                _ippsRunspaceCache.ExecuteShellCommandsWithException(credentials, "Get-Label")
                    .Select(MapPsObjectToLabel)
                    .OrderBy(label => label.Priority)
                    .Select((TenantSensitivityLabel label) => label.Name)
                    .ToArray();

            // Check if policy already exists
            PSObject? existingPolicy = _ippsRunspaceCache.ExecuteShellCommandsWithException(
                credentials, "Get-LabelPolicy")
                .ToList()
                .FirstOrDefault(p =>
                    policyName.Equals(GetPsProperty<string>(p, "Name"),
                        StringComparison.OrdinalIgnoreCase));

            // The policy lookup compares names case-insensitively, so "Default" and "default"
            // count as the same policy.
            if (existingPolicy is not null)
            {
                // Update existing policy with any new labels
                var publishedSet = GetPsPropertyCollection(existingPolicy, "Labels");
                // publishedSet ignores case, so a label that differs from a published one only in
                // casing is not added again. Order follows ascending Priority from labelNames.
                string[] labelsToAdd = labelNames
                    .Where(l => !publishedSet.Contains(l))
                    .ToArray();

                // When nothing is missing, no Set-LabelPolicy call is made, yet PolicyUpdated is
                // still set to true below.
                if (labelsToAdd.Length > 0)
                {
                    try
                    {
                        Command cmd = new("Set-LabelPolicy");
                        cmd.Parameters.Add(IdentityControlCategory, policyName);
                        cmd.Parameters.Add("AddLabels", labelsToAdd);
                        _ippsRunspaceCache.ExecuteShellCommandsWithException(credentials, cmd);
                    }
                    catch (Exception ex) when (ex.Message.Contains("already published",
                        StringComparison.OrdinalIgnoreCase))
                    {
                        // Label already in policy - safe to ignore
                        Log.WriteWarning(
                            $"Some labels already published, skipping: {ex.Message}");
                    }
                }

                // Reached after a successful add, a skipped add, or an "already published" error
                // that was caught inside. PolicyUpdated therefore means the policy exists and was
                // checked.
                result.PolicyUpdated = true;
            }
            else
            {
                // With no labels there is nothing to publish. The method returns without setting
                // PolicyCreated or adding an error.
                if (labelNames.Length == 0)
                {
                    Log.WriteWarning(
                        "No labels found — skipping policy creation.");
                    return;
                }

                try
                {
                    // Labels are sent in ascending Priority order, as gathered above.
                    Command cmd = new("New-LabelPolicy");
                    cmd.Parameters.Add("Name", policyName);
                    cmd.Parameters.Add("Labels", labelNames);
                    cmd.Parameters.Add("Comment",
                        "Standard sensitivity labels published to all users.");
                    cmd.Parameters.Add("ExchangeLocation", "All");

                    _ippsRunspaceCache.ExecuteShellCommandsWithException(credentials, cmd);
                    result.PolicyCreated = true;
                }
                catch (Exception ex) when (
                    ex.Message.Contains("LabelNotExistsException",
                        StringComparison.OrdinalIgnoreCase))
                {
                    // One or more labels are in pending deletion state.
                    // Parse it from the error and retry without them.
                    var zombieLabels =
                        FilterZombieLabels(labelNames, ex.Message);

                    // zombieLabels holds the labels that remain after removing those named in the
                    // error, not the removed ones. An empty array means every candidate was named
                    // in the error.
                    if (zombieLabels.Length == 0)
                    {
                        Log.WriteWarning(
                            "All labels appear to be in pending deletion state — " +
                            "skipping policy creation. Please wait 24-48 hours " +
                            "and try again.");
                        return;
                    }

                    // For example, if labels were [General, Confidential, Secret] and the error
                    // quoted 'Secret', this logs a count of 2 and lists General, Confidential.
                    Log.WriteWarning(
                        $"Some labels in pending deletion state, " +
                        $"creating policy with {zombieLabels.Length} " +
                        $"valid label(s): {string.Join(", ", zombieLabels)}");

                    // The retry happens only once. If it fails again, whether with another
                    // LabelNotExistsException or any other error, the exception goes to the outer
                    // catch blocks.
                    Command cmd = new("New-LabelPolicy");
                    cmd.Parameters.Add("Name", policyName);
                    cmd.Parameters.Add("Labels", zombieLabels);
                    cmd.Parameters.Add("Comment",
                        "Standard sensitivity labels published to all users.");
                    cmd.Parameters.Add("ExchangeLocation", "All");

                    _ippsRunspaceCache.ExecuteShellCommandsWithException(credentials, cmd);
                    result.PolicyCreated = true;
                }
            }
        }
        catch (Exception ex) when (ex.Message.Contains("already published",
            StringComparison.OrdinalIgnoreCase))
        {
            // Label already in policy - safe to ignore
            Log.WriteWarning(
                $"Label policy: some labels already published, skipping: {ex.Message}");
            // An "already published" error raised outside the inner update handler, for example
            // from New-LabelPolicy, is treated as success and marked as an update.
            result.PolicyUpdated = true;
        }
        catch (Exception ex)
        {
            // Every other failure is logged with the exception and recorded in result.
            // PolicyCreated and PolicyUpdated keep whatever values they had.
            Log.WriteError("Failed to create/update label policy", ex);
            result.AddError($"Label policy error: {ex.Message}", ex);
        }
    }

    // ----------------------------------------------------------
    //  Hidden: Resolve parent GUID to parent label name
    // ----------------------------------------------------------
    private static void ResolveParentNames(
        TenantSensitivityLabel[] labels)
    {
        // The map ignores case and holds each Id twice, with and without dashes. For example, a
        // label with Id "AB-12" can be found by "ab-12", "AB12" or "ab12".
        var guidMap = new Dictionary<string, TenantSensitivityLabel>(
            StringComparer.OrdinalIgnoreCase);

        foreach (var label in labels)
        {
            // Labels with an empty Id cannot be parents, so they are left out of the map.
            if (!string.IsNullOrEmpty(label.Id))
            {
                guidMap[label.Id] = label;
                // Also index without dashes for flexible matching
                guidMap[label.Id.Replace("-", "")] = label;
            }
        }

        // The second pass starts only after every label is indexed, so a parent listed after its
        // child is still found.
        foreach (var label in labels)
        {
            if (string.IsNullOrEmpty(label.ParentId)) continue;

            // ParentId is tried as given first, then with dashes removed. The dash-less form also
            // matches a parent stored with dashes, because both forms of each Id were indexed.
            if (guidMap.TryGetValue(label.ParentId, out var parent) ||
                guidMap.TryGetValue(
                    label.ParentId.Replace("-", ""), out parent))
            {
                // ParentName takes the parent's DisplayName, not its Name. A ParentId with no
                // matching label leaves ParentName unchanged.
                label.ParentName = parent.DisplayName;
            }
        }
    }

    // ------------------------------------------------------
    //  Hidden: Map PSObject to TenantSensitivityLabel
    // ------------------------------------------------------
    private static TenantSensitivityLabel MapPsObjectToLabel(
        PSObject psObject)
    {
        // Missing properties become empty strings, so downstream code never sees null text fields.
        // Id prefers ImmutableId and falls back to the Guid property's text.
        var label = new TenantSensitivityLabel
        {
            Id = GetPsProperty<string>(psObject, "ImmutableId") ?? 
                psObject.Properties["Guid"]?.Value?.ToString() ?? string.Empty,
            Name = GetPsProperty<string>(psObject, "Name") ?? string.Empty,
            DisplayName = GetPsProperty<string>(psObject, "DisplayName")
                ?? string.Empty,
            ParentId = GetPsProperty<string>(psObject, "ParentId")
                ?? psObject.Properties["ParentId"]?.Value?.ToString() ?? string.Empty,
            ParentName = string.Empty,
            IsActive = true,
            Priority = GetPsProperty<int>(psObject, "Priority")
        };

        return label;
    }
    
    /// <summary>
    /// Returns a case-insensitive set of trimmed names read from a multi-valued PowerShell
    /// property. The set is empty when the property is absent or null, and duplicates collapse.
    /// </summary>
    private static HashSet<string> GetPsPropertyCollection(
        PSObject psObject, string name)
    {
        var result = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        var prop = psObject.Properties[name];

        if (prop is null || prop.Value is null)
            return result;

        // Value is already IEnumerable<string>
        if (prop.Value is IEnumerable<string> strEnum)
        {
            // Items in this branch are trimmed but not filtered, so an empty string item is kept
            // as an empty entry.
            foreach (var item in strEnum)
                result.Add(item.Trim());
            return result;
        }

        // Value is a non-generic IEnumerable (e.g. ArrayList from PowerShell)
        if (prop.Value is System.Collections.IEnumerable enumerable)
        {
            foreach (var item in enumerable)
            {
                // Null items and items whose trimmed text is empty are skipped, unlike the generic
                // branch above.
                var str = item?.ToString()?.Trim();
                if (!string.IsNullOrEmpty(str))
                    result.Add(str);
            }
            return result;
        }

        // Fallback: comma-separated string (legacy format)
        var raw = prop.Value.ToString();
        if (!string.IsNullOrEmpty(raw))
        {
            foreach (var item in raw.Split(','))
            {
                var trimmed = item.Trim();
                if (trimmed.Length > 0)
                    result.Add(trimmed);
            }
        }

        return result;
    }

    /// <summary>
    /// Returns default(T) for a missing property, a null value or a failed conversion, so callers
    /// cannot tell "absent" from "unconvertible". For int, both give 0; a value "7" converts to 7,
    /// and "high" gives 0.
    /// </summary>
    private static T? GetPsProperty<T>(PSObject psObject, string name)
    {
        var prop = psObject.Properties[name];
        if (prop is null || prop.Value is null) return default;

        try
        {
            // Strings are taken from ToString rather than Convert.ChangeType, so values of any
            // type are returned as their text form.
            if (typeof(T) == typeof(string)) return (T)(object)prop.Value.ToString()!;
            return (T)System.Convert.ChangeType(prop.Value, typeof(T));
        }
        catch
        {
            return default;
        }
    }

    /// <summary>
    /// Removes any labels mentioned in a LabelNotExistsException message.
    /// </summary>
    private static string[] FilterZombieLabels(
        string[] allLabels, string errorMessage)
    {
        // Extract label names that the error says don't exist
        var zombieNames = ExtractLabelNamesFromError(allLabels, errorMessage);

        // Matching ignores case because zombieNames was built with a case-insensitive comparer.
        return allLabels
            .Where(l => !zombieNames.Contains(l))
            .ToArray();
    }

    /// <summary>
    /// Parses LabelNotExistsException to find which label names triggered it.
    /// The label names that do not exist are quoted in single quotes.
    /// Uses candidate label names to avoid splitting mid-word on spaces.
    /// </summary>
    private static HashSet<string> ExtractLabelNamesFromError(
        string[] candidateLabels, string errorMessage)
    {
        // The result holds only names from candidateLabels, never raw text from the message, so
        // the filter can match it exactly.
        var result = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        // Find text between single quotes
        int start = errorMessage.IndexOf('\'');
        // Using the first and last quote means several quoted names in one message are read as a
        // single span, including any text between them.
        int end = errorMessage.LastIndexOf('\'');

        // No quotes, a single quote, or an empty pair ('') all give an empty set.
        if (start < 0 || end <= start) return result;

        string zombiePart = errorMessage
            .Substring(start + 1, end - start - 1)
            .Trim();

        // Sort candidates longest first so a longer label name
        // is matched before any shorter label that is a prefix of it
        var sortedCandidates = candidateLabels
            .OrderByDescending(l => l.Length)
            .ToArray();

        // Walk the zombie string and consume known label names greedily
        string remaining = zombiePart;
        // Example: candidates [Public, Confidential, Confidential Internal] are sorted as
        // Confidential Internal, Confidential, Public. For the span "Confidential Internal
        // Public", Confidential Internal matches first because a space follows it, then Public
        // matches the rest, giving {Confidential Internal, Public}.
        while (!string.IsNullOrWhiteSpace(remaining))
        {
            bool matched = false;

            foreach (var candidate in sortedCandidates)
            {
                // A candidate must match as a whole word. For the span "Secrets", the candidate
                // "Secret" is rejected because the next character is 's', not a space.
                if (remaining.StartsWith(candidate,
                        StringComparison.OrdinalIgnoreCase))
                {
                    // Ensure it's a full word match (followed by space or end)
                    if (remaining.Length == candidate.Length ||
                        remaining[candidate.Length] == ' ')
                    {
                        result.Add(candidate);
                        // After a match, the name and its single following space are removed and
                        // leading spaces trimmed before the next pass.
                        remaining = remaining.Length == candidate.Length
                            ? string.Empty
                            : remaining.Substring(candidate.Length + 1).TrimStart();
                        matched = true;
                        break;
                    }
                }
            }

            // If no match found, skip one word and continue
            if (!matched)
            {
                // Unrecognized text is discarded one space-separated word at a time, so each pass
                // of the loop shortens remaining and the loop always ends.
                int nextSpace = remaining.IndexOf(' ');
                remaining = nextSpace >= 0
                    ? remaining.Substring(nextSpace + 1).TrimStart()
                    : string.Empty;
            }
        }

        return result;
    }

    #region === SharePoint Online - Management ===

    /// <summary>
    /// Uses the regular site URL, not the admin URL. Any failure, including building the client, is
    /// logged and reported as false.
    /// </summary>
    public bool VerifySharePointOnlineSiteAvailability(OrganizationO365Settings settings)
    {
        string siteUrl = GetSharePointOnlineUrlFormOrganizationSettings(settings);

        try
        {
            using (var spoClient = new SharePointOnlineApiClient(siteUrl, settings.Username, string.Empty, GetApplicationCredentials(settings)))
            {
                return spoClient.VerifySharePointOnlineSiteAvailability();
            }
        }
        catch (Exception ex)
        {
            Log.WriteError(ex);
            return false;
        }
    }

    /// <summary>
    /// The admin URL is computed outside the try, so a failure while deriving it propagates to the
    /// caller. Failures from the client are logged and return an empty array.
    /// </summary>
    public SharePointOnlineSiteCollection[] GetAllSharePointOnlineSiteCollections(OrganizationO365Settings settings, bool withDetails)
    {
        string siteUrl = GetSharePointOnlineAdminUrlFormOrganizationSettings(settings);

        try
        {
            using SharePointOnlineApiClient spoClient = new(siteUrl, settings.Username, string.Empty, GetApplicationCredentials(settings));
            return spoClient.GetAllSiteCollections(withDetails).ToArray();
        }
        catch (Exception ex)
        {
            Log.WriteError(ex);
            return [];
        }
    }

    /// <summary>
    /// Like the availability check, this queries the regular site URL and returns an empty array on
    /// any failure.
    /// </summary>
    public int[] GetSharePointOnlineSupportedLanguages(OrganizationO365Settings settings)
    {
        string siteUrl = GetSharePointOnlineUrlFormOrganizationSettings(settings);

        try
        {
            using SharePointOnlineApiClient spoClient = new(siteUrl, settings.Username, string.Empty, GetApplicationCredentials(settings));
            return spoClient.GetSupportedUILanguages().ToArray();
        }
        catch (Exception ex)
        {
            Log.WriteError(ex);
            return [];
        }
    }

    /// <summary>
    /// Unlike the read methods, create, delete and quota updates log and then rethrow, so callers
    /// see the original exception.
    /// </summary>
    public void CreateSharePointOnlineSiteCollection(SharePointOnlineSiteCollection siteProps, OrganizationO365Settings settings)
    {
        string siteUrl = GetSharePointOnlineAdminUrlFormOrganizationSettings(settings);

        try
        {
            using SharePointOnlineApiClient spoClient = new(siteUrl, settings.Username, string.Empty, GetApplicationCredentials(settings));
            spoClient.CreateSiteCollection(siteProps);
        }
        catch (Exception ex)
        {
            Log.WriteError(ex);
            throw;
        }
    }

    public void DeleteSharePointOnlineSiteCollection(SharePointOnlineSiteCollection siteProps, OrganizationO365Settings settings)
    {
        string siteUrl = GetSharePointOnlineAdminUrlFormOrganizationSettings(settings);

        try
        {
            using SharePointOnlineApiClient spoClient = new(siteUrl, settings.Username, string.Empty, GetApplicationCredentials(settings));
            spoClient.DeleteSiteCollection(siteProps);
        }
        catch (Exception ex)
        {
            Log.WriteError(ex);
            throw;
        }
    }

    public void UpdateSharePointOnlineStorageQuotas(SharePointOnlineSiteCollection siteProps, OrganizationO365Settings settings)
    {
        string siteUrl = GetSharePointOnlineAdminUrlFormOrganizationSettings(settings);

        try
        {
            using SharePointOnlineApiClient spoClient = new(siteUrl, settings.Username, string.Empty, GetApplicationCredentials(settings));
            spoClient.UpdateStorageQuotas(siteProps);
        }
        catch (Exception ex)
        {
            Log.WriteError(ex);
            throw;
        }
    }

    /// <summary>
    /// The URL is derived inside the try here, so every failure is logged and turned into a null
    /// return.
    /// </summary>
    public SharePointOnlineSiteCollection GetSiteCollection(int siteId, OrganizationO365Settings settings)
    {
        try
        {
            string siteUrl = GetSharePointOnlineAdminUrlFormOrganizationSettings(settings);
            using SharePointOnlineApiClient spoClient = new(siteUrl, settings.Username, string.Empty, GetApplicationCredentials(settings));
            return spoClient.GetSiteCollection(siteId);
        }
        catch (Exception ex)
        {
            Log.WriteError(ex);
        }

        return null;
    }

    /// <summary>
    /// The argument checks sit inside the try, so a null siteUrl or settings does not reach the
    /// caller as ArgumentNullException. It is logged and the method returns null.
    /// </summary>
    public string GetSiteOwnerTitle(Uri siteUrl, OrganizationO365Settings settings)
    {
        try
        {
            ArgumentNullException.ThrowIfNull(siteUrl, nameof(siteUrl));
            ArgumentNullException.ThrowIfNull(settings, nameof(settings));

            string adminSiteUrl = GetSharePointOnlineAdminUrlFormOrganizationSettings(settings);
            using SharePointOnlineApiClient spoClient = new (adminSiteUrl, settings.Username, string.Empty, GetApplicationCredentials(settings));
            return spoClient.GetSiteOwnerTitle(siteUrl);
        }
        catch (Exception ex)
        {
            Log.WriteError(ex);
        }

        return null;
    }

    /// <summary>
    /// -1 is the failure value. Callers must check for it before treating the result as a quota.
    /// </summary>
    public double GetTenantStorageQuota(OrganizationO365Settings settings)
    {
        try
        {
            string siteUrl = GetSharePointOnlineAdminUrlFormOrganizationSettings(settings);
            using SharePointOnlineApiClient spoClient = new(siteUrl, settings.Username, string.Empty, GetApplicationCredentials(settings));
            return spoClient.GetTenantStorageQuota();
        }
        catch (Exception ex)
        {
            Log.WriteError(ex);
            return -1;
        }
    }

    /// <summary>
    /// Delegates to the client's CalcualteAllowedStorage and returns -1 on any failure, the same
    /// convention as the quota method.
    /// </summary>
    public double GetAvailableUsage(OrganizationO365Settings settings)
    {
        try
        {
            string siteUrl = GetSharePointOnlineAdminUrlFormOrganizationSettings(settings);
            using SharePointOnlineApiClient spoClient = new(siteUrl, settings.Username, string.Empty, GetApplicationCredentials(settings));
            return spoClient.CalcualteAllowedStorage();
        }
        catch (Exception ex)
        {
            Log.WriteError(ex);
            return -1;
        }
    }

    /// <summary>
    /// Combines one administrator from SharePoint with those from the Graph client. Duplicates are
    /// not removed, and any failure from either source is logged and rethrown.
    /// </summary>
    public SpoUser[] GetCompanyAdministrators(OrganizationO365Settings settings)
    {
        try
        {
            List<SpoUser> administrators = [];

            string siteUrl = GetSharePointOnlineAdminUrlFormOrganizationSettings(settings);
            // The SharePoint client is disposed before the Graph call starts, so the two
            // connections are not open at the same time.
            using (var spoClient = new SharePointOnlineApiClient(siteUrl, settings.Username, string.Empty, GetApplicationCredentials(settings)))
            {
                administrators.Add(spoClient.GetCompanyAdministrator());
            }

            IGraphApiClient graphClient = GetGraphApiClient(settings);
            administrators.AddRange(graphClient.GetCompanyAdministrators());

            return administrators.ToArray();
        }
        catch (Exception ex)
        {
            Log.WriteError(ex);
            throw;
        }
    }

    public SharePointOnlineSiteDiskSpace[] GetSharePointOnlineSitesDiskSpaces(OrganizationO365Settings settings)
    {
        try
        {
            string siteUrl = GetSharePointOnlineAdminUrlFormOrganizationSettings(settings);
            using SharePointOnlineApiClient spoClient = new(siteUrl, settings.Username, string.Empty, GetApplicationCredentials(settings));
            return spoClient.GetSiteCollectionsDiskSpaces();
        }
        catch (Exception ex)
        {
            Log.WriteError(ex);
            return [];
        }
    }

    #endregion

    #region Hidden

    /// <summary>
    /// Without a TenantId, an empty ApplicationCredentials is returned and the tenant's client id
    /// and certificate are ignored.
    /// </summary>
    private ApplicationCredentials GetApplicationCredentials(OrganizationO365Settings settings)
    {
        if (settings.TenantId.HasValue)
        {
            // The "D" format gives the hyphenated 32-digit form of the tenant GUID.
            ApplicationCredentials appCreds = new()
            {
                TenantId = settings.TenantId.Value.ToString("D"),
                ApplicationId = settings.TenantApplicationClientId
            };

            // The certificate is decoded and loaded on every call, so each SharePoint client
            // receives its own certificate instance. Text that is not valid base64 makes
            // FromBase64String throw FormatException.
            if (!MsolTenantApplicationClientCertificate.IsNullOrEmpty()) 
            {
                byte[] decodedBytes = System.Convert.FromBase64String(MsolTenantApplicationClientCertificate);
                appCreds.TenantCertificate = X509CertificateLoader.LoadPkcs12(decodedBytes, null,
                    X509KeyStorageFlags.DefaultKeySet); // the certificate has no password
            }
            
            return appCreds;
        }

        return new();
    }

    private static string GetSharePointOnlineUrlFormOrganizationSettings(OrganizationO365Settings settings)
    {
        // Takes the text after the last '@' and removes every occurrence of
        // microsoftDomainTemplate from it. A username without '@' is used whole.
        string domain = settings.Username.Split('@').Last().Replace(microsoftDomainTemplate, string.Empty);
        return string.Format(sharepointOnlineUrlTemplate, domain);
    }

    private static string GetSharePointOnlineAdminUrlFormOrganizationSettings(OrganizationO365Settings settings)
    {
        // Derives the domain the same way as the site URL helper and differs only in the format
        // template.
        string domain = settings.Username.Split('@').Last().Replace(microsoftDomainTemplate, string.Empty);
        return string.Format(spOnlineAdminSiteTemplate, domain);
    }

    #endregion

    #region Public methods

    /// <summary>
    /// No try block here: any failure while building credentials or the client, or while adding the
    /// admin, reaches the caller. The name "IfNotYet" suggests the add is skipped when
    /// newOwnerPrincipalName is already an admin, but that behavior lives in the client.
    /// </summary>
    public void SetOneDriveNewOwner(OrganizationO365Settings o365Settings, string userPrincipalName, string newOwnerPrincipalName)
    {
        using var spoClient = new SharePointOnlineApiClient(o365Settings.Username, userPrincipalName, GetApplicationCredentials(o365Settings));
        spoClient.AddSiteCollectionAdminIfNotYet(newOwnerPrincipalName);
    }

    public SiteUser[] GetSiteCollectionAdmins(OrganizationO365Settings settings, string userPrincipalName)
    {
        // Only settings is checked. userPrincipalName is passed to the client as given.
        ArgumentNullException.ThrowIfNull(settings, nameof(settings));

        using var spoClient = new SharePointOnlineApiClient(settings.Username, userPrincipalName, GetApplicationCredentials(settings));

        return spoClient.GetSiteCollectionAdmins();
    }

    #endregion
}
