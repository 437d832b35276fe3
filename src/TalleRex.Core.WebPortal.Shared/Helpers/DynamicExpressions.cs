using System.Linq.Expressions;
using System.Reflection;

namespace TalleRex.Core.WebPortal.Shared.Helpers;

/// <summary>
/// Filter and sort expressions over a type's properties named at run time (a grid's column names), for in-memory
/// queries.
/// </summary>
public static class DynamicExpressions
{
    /// <summary>
    /// True for an item where any of the named properties, as text, contains the value (case ignored). Names match the
    /// public properties case-insensitively; names of no property are skipped, and with none left nothing matches.
    /// </summary>
    public static Expression<Func<T, bool>> GetPredicate<T>(string[] columns, string value)
    {
        var item = Expression.Parameter(typeof(T), "x");
        var contains = typeof(DynamicExpressions).GetMethod(nameof(TextContains), BindingFlags.NonPublic | BindingFlags.Static)!;

        Expression body = null;
        foreach (var column in columns ?? [])
        {
            var property = FindProperty<T>(column);
            if (property == null)
            {
                continue;
            }

            var test = Expression.Call(contains, Expression.Convert(Expression.Property(item, property), typeof(object)), Expression.Constant(value, typeof(string)));
            body = body == null ? test : Expression.OrElse(body, test);
        }

        return Expression.Lambda<Func<T, bool>>(body ?? Expression.Constant(false), item);
    }

    /// <summary>
    /// The named property's value (boxed) as a sort key; the name matches case-insensitively. A name of no property
    /// throws ArgumentException.
    /// </summary>
    public static Expression<Func<T, object>> GetPropertyGetter<T>(string propertyName)
    {
        var property = FindProperty<T>(propertyName)
            ?? throw new ArgumentException($"{typeof(T).Name} has no property '{propertyName}'.", nameof(propertyName));

        var item = Expression.Parameter(typeof(T), "x");
        return Expression.Lambda<Func<T, object>>(Expression.Convert(Expression.Property(item, property), typeof(object)), item);
    }

    private static PropertyInfo FindProperty<T>(string name) =>
        string.IsNullOrWhiteSpace(name)
            ? null
            : typeof(T).GetProperty(name.Trim(), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);

    private static bool TextContains(object propertyValue, string value) =>
        propertyValue?.ToString()?.Contains(value ?? string.Empty, StringComparison.OrdinalIgnoreCase) == true;
}
