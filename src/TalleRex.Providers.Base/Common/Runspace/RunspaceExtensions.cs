using System.Collections;
using System.Management.Automation;
using System.Reflection;
using TalleRex.Providers.Base.Common.Attributes;
using TalleRex.Providers.Base.Common.Runspace.Actions.Includers;

namespace TalleRex.Providers.Base.Common.Runspace;

/// <summary>
/// Turns PowerShell output objects into typed models: each writable property is filled from the
/// PSObject property of the same name (or the one its PsObjectProperty attribute names) when its
/// value converts to the property's type.
/// </summary>
public static class RunspaceExtensions
{
    public static List<T> ConvertToList<T>(this IEnumerable<PSObject> objects)
    {
        return objects.Select(o => ConvertTo<T>(o, null)).ToList();
    }

    /// <summary>
    /// Converts one output object. A model type is filled property by property, the properties
    /// with an includer through it; object, string and other plain types take the base value.
    /// </summary>
    public static T ConvertTo<T>(PSObject source, IReadOnlyDictionary<string, RunspacePropertyIncluderBase> includers)
    {
        if (source == null)
            return default;

        var type = typeof(T);
        if (type == typeof(object) || type == typeof(PSObject))
            return (T)(type == typeof(PSObject) ? source : source.BaseObject);
        if (IsPlain(type) || type.IsInstanceOfType(source.BaseObject))
            return (T)ConvertValue(source.BaseObject, type);

        var result = Activator.CreateInstance<T>();
        foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite))
        {
            var name = property.GetCustomAttribute<PsObjectPropertyAttribute>()?.Name ?? property.Name;
            var value = source.Properties[name]?.Value;
            if (value == null)
                continue;

            if (includers != null && includers.TryGetValue(property.Name, out var includer))
                value = includer.Include(value);

            // A value of another shape than the property (ManagedBy names for accounts, "SMTP:" strings for
            // address objects) is left for the caller to fill.
            try { property.SetValue(result, ConvertValue(value, property.PropertyType)); }
            catch (PSInvalidCastException) { }
        }

        return result;
    }

    /// <summary>
    /// Converts a value to the type of a property: collections element by element into an array or
    /// List, anything else by PowerShell's own conversion rules.
    /// </summary>
    public static object ConvertValue(object value, Type type)
    {
        if (value is PSObject pso)
            value = pso.BaseObject;
        if (value == null || type.IsInstanceOfType(value))
            return value;

        var elementType = type.IsArray ? type.GetElementType()
            : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0]
            : null;
        if (elementType != null && value is IEnumerable items && value is not string)
        {
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
            foreach (var item in items)
                list.Add(ConvertValue(item, elementType));
            if (!type.IsArray)
                return list;
            var array = Array.CreateInstance(elementType, list.Count);
            list.CopyTo(array, 0);
            return array;
        }

        return LanguagePrimitives.ConvertTo(value, type);
    }

    private static bool IsPlain(Type type)
    {
        var t = Nullable.GetUnderlyingType(type) ?? type;
        return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(Guid) || t == typeof(DateTime) || t == typeof(decimal);
    }
}
