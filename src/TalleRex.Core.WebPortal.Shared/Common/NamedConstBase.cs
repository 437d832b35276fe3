/*
 * Base for constant types identified by a string name. The name is set once through a constructor
 * marked for both System.Text.Json and Newtonsoft.Json, so either serializer can rebuild an
 * instance from its name alone. Equals compares names through StringHelper.EqualsIgnoreCase, and
 * GetHashCode hashes the lowercased name so that case variants get the same hash.
 */
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Text.Json.Serialization;

namespace TalleRex.Core.WebPortal.Shared.Common;

public class NamedConstBase
{
    [JsonConstructor]
    [Newtonsoft.Json.JsonConstructor]
    public NamedConstBase(string name)
    {
        Name = name;
    }

    public string Name { get; }

    /// <summary>
    /// A null left operand is handled here, so null == null is true and null == instance is false
    /// without calling Equals.
    /// </summary>
    public static bool operator ==(NamedConstBase? lhs, NamedConstBase? rhs)
    {
        if (lhs is null)
        {
            return rhs is null;
        }

        return lhs.Equals(rhs);
    }

    public static bool operator !=(NamedConstBase lhs, NamedConstBase rhs)
    {
        return !(lhs == rhs);
    }

    public override bool Equals(object? obj)
    {
        if (obj == null || obj is not NamedConstBase objConst)
        {
            return false;
        }

        if (objConst.Name != null && !StringHelper.EqualsIgnoreCase(objConst.Name, Name) || objConst.Name == null && Name != null)
        {
            return false;
        }

        return true;
    }

    public override string ToString()
    {
        return Name ?? "";
    }

    public override int GetHashCode()
    {
        return Name?.ToLower().GetHashCode() ?? 0;
    }
}
