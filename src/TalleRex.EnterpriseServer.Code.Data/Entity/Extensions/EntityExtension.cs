/*
 * Cuts a string to the StringLength maximum declared on a property of T, such as 255 for
 * AdditionalGroupsEntity.GroupName, and turns blank input into null.
 */
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Extensions;
public static class EntityExtension
{
    public static string? TruncateExcessLength<T>(this string value, string propertyName) where T : class
    {
        // A missing property or attribute gives int.MaxValue, so nothing is cut.
        var maxLength = typeof(T).GetProperty(propertyName)?.GetCustomAttribute<StringLengthAttribute>()?.MaximumLength
                        ?? int.MaxValue;

        if (string.IsNullOrWhiteSpace(value))
            return null;

        return value.Length <= maxLength ? value : value.Substring(0, maxLength);
    }
}
