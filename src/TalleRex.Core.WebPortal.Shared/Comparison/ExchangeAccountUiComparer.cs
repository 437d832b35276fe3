/*
 * Orders and matches Exchange account rows on different keys. Sorting uses the display name joined
 * to the primary email address, with null parts treated as empty. Equality and hashing use account
 * type and account name. Two accounts can therefore sort side by side yet still be unequal.
 */
using System.Diagnostics.CodeAnalysis;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Shared.Comparison;

public class ExchangeAccountUiComparer : IComparer<ExchangeAccountUi>,
    IEqualityComparer<ExchangeAccountUi>
{
    /// <summary>
    /// Null items sort first: Compare(null, account) returns -1. Otherwise "Ann" + "a@x" is
    /// compared as the single string "Anna@x", using the current culture's rules.
    /// </summary>
    public int Compare(ExchangeAccountUi? x, ExchangeAccountUi? y)
    {
        if (x == null && y == null)
        {
            return 0;
        }

        if (x == null)
        {
            return -1;
        }

        if (y == null)
        {
            return 1;
        }

        return string.Compare(
            (x.DisplayName ?? string.Empty) + (x.PrimaryEmailAddress ?? string.Empty),
            (y.DisplayName ?? string.Empty) + (y.PrimaryEmailAddress ?? string.Empty));
    }

    public bool Equals(ExchangeAccountUi? x, ExchangeAccountUi? y)
    {
        if (ReferenceEquals(x, y))
        {
            return true;
        }

        if (x == null || y == null)
        {
            return false;
        }

        return (x.AccountType, x.AccountName).Equals((y.AccountType, y.AccountName));
    }

    public int GetHashCode([DisallowNull] ExchangeAccountUi obj)
    {
        return (obj.AccountType, obj.AccountName).GetHashCode();
    }
}
