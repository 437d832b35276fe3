/*
 * Reads a property through a closure lambda such as () => model.Name. The body must be a
 * MemberExpression over a property. Its owning object is obtained by compiling and invoking the
 * inner expression, and the PropertyInfo is then read against that object. Any other lambda shape
 * fails with InvalidCastException.
 */
using System.Linq.Expressions;
using System.Reflection;

namespace TalleRex.Core.WebPortal.Shared.Helpers;

public static class ExpressionHelper
{
    public static T GetExpressionPropertyValue<T>(
        this Expression<Func<T>> forExpr)
    {
        var expressionMeta = GetExpressionTargetProperty(forExpr);
        var targetContainer = GetExpressionTargetObject(forExpr);

        return (T)expressionMeta.GetValue(targetContainer)!;
    }

    public static Type GetExpressionTargetType<T>(
        Expression<Func<T>> forExpr)
    {
        return GetExpressionTargetProperty(forExpr).PropertyType;
    }

    public static object GetExpressionTargetObject<T>(
        this Expression<Func<T>> forExpr)
    {
        // A new delegate is compiled on every call; a static property has no inner expression, so
        // its lambda has no owning object.
        return Expression.Lambda(((MemberExpression)forExpr.Body).Expression!)
            .Compile().DynamicInvoke()!;
    }

    public static PropertyInfo GetExpressionTargetProperty<T>(
        this Expression<Func<T>> forExpr)
    {
        return (PropertyInfo)((MemberExpression)forExpr.Body).Member;
    }
}
