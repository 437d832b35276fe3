/*
 * Names four quota levels and turns each into its lower-case name for use as a CSS suffix; High
 * gives "high".
 */
using NodaTime;
using System;

namespace TalleRex.Core.WebPortal.Client.Shared.Quotas;

public enum QuotaState
{
    Low,Medium,High,None
}

internal static class QuotaStateExtensions
{
    public static string ToCssSuffix(this QuotaState state)
    {
        return state.ToString().ToLowerInvariant();
    }
}
