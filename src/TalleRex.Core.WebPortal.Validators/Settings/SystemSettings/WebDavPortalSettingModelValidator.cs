/*
 * Validates the WebDav portal settings. The address must be empty or a URL, and no status value
 * may appear in more than one of the five buckets. The duplicate scan runs twice: once to decide
 * pass or fail, and again to put the offending status into the localized message.
 */
using FluentValidation;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Validators.Attributes;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Validators.Settings.SystemSettings;

public class WebDavPortalSettingModelValidator : AbstractValidator<WebDavPortalSettingsModel>
{
    public WebDavPortalSettingModelValidator(IStringLocalizer<SystemSettingsModelValidator> localize)
    {
        ArgumentNullException.ThrowIfNull(localize);

        RuleFor(model => model.Address).Must(x => string.IsNullOrEmpty(x) || RegexPatterns.UrlRegex().IsMatch(x))
                                       .WithMessage(localize["Must be a valid Url"]);

        // The rule targets the whole model because a duplicate spans several bucket properties. If
        // the second scan finds nothing, string.Empty fills the {0} placeholder.
        RuleFor(model => model).Must(model => FindDuplicateStatus(model) == null)
                               .WithMessage(model => localize["A status can belong to only one tab. '{0}' is used more than once.", FindDuplicateStatus(model) ?? string.Empty]);
    }

    /// <summary>
    /// Returns the first repeated status, trimmed, or null when there is none; a null model also
    /// yields null, so the rule passes. Matching ignores case and surrounding spaces, and a repeat
    /// inside one bucket also counts. For example, BucketNew ["Open"] and BucketClosed [" open "]
    /// returns "open".
    /// </summary>
    private static string? FindDuplicateStatus(WebDavPortalSettingsModel model)
    {
        if (model is null)
            return null;

        var seenStatuses = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        // This fixed order decides which duplicate is reported when there are several.
        string[]?[] allBuckets = { model.BucketNew, model.BucketInProgress, model.BucketScheduled, model.BucketWaiting, model.BucketClosed };

        foreach (string[]? bucket in allBuckets)
        {
            // Null buckets are treated as empty, and blank entries are skipped by the next check.
            foreach (string? numStr in bucket ?? Array.Empty<string>())
            {
                if (string.IsNullOrWhiteSpace(numStr))
                    continue;
                string trimmed = numStr.Trim();
                // HashSet.Add returns false for a value already added, which marks the duplicate.
                if (!seenStatuses.Add(trimmed))
                {
                    return trimmed;
                }
            }
        }

        return null;
    }
}
