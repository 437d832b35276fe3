/*
 * Sorts RDS collection rows by display name and matches them by Id alone.
 */
using System.Diagnostics.CodeAnalysis;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;

namespace TalleRex.Core.WebPortal.Shared.Comparison;

public class RdsCollectionUiComparer : IComparer<RdsCollectionUi>, IEqualityComparer<RdsCollectionUi>
{
    public int Compare(RdsCollectionUi? x, RdsCollectionUi? y)
    {
        // string.Compare ranks null below any string, so a null item or a null display name sorts
        // first.
        return string.Compare(x?.DisplayName, y?.DisplayName);
    }

    public bool Equals(RdsCollectionUi? x, RdsCollectionUi? y)
    {
        if (ReferenceEquals(x, y))
        {
            return true;
        }

        if (x == null || y == null)
        {
            return false;
        }

        return x.Id.Equals(y.Id);
    }

    public int GetHashCode([DisallowNull] RdsCollectionUi obj)
    {
        // The hash uses only Id, which keeps it consistent with Equals.
        return (obj.Id, obj.Id).GetHashCode();
    }
}
