using System.Linq.Expressions;
using System.Reflection;
using TalleRex.Providers.Base.Common.Attributes;

namespace TalleRex.Providers.Base.Common.Runspace.Actions;

/// <summary>
/// The name of the property that a lambda such as x => x.Name picks (or the one its PsObjectProperty
/// attribute names); a cmdlet parameter and a model property share it.
/// </summary>
public static class PropertyName
{
    public static string Of(LambdaExpression property)
    {
        var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
        return body is MemberExpression member
            ? member.Member.GetCustomAttribute<PsObjectPropertyAttribute>()?.Name ?? member.Member.Name
            : throw new ArgumentException("The expression must pick a property, e.g. x => x.Name", nameof(property));
    }
}
