using TalleRex.EnterpriseServer.Base.Users;
using System.Collections.Concurrent;
using System.Reflection;

namespace TalleRex.Core.WebPortal.Server.Mapper;

/// <summary>
/// Runtime adapter that route mapping requests to the typed mapper implementations.
/// </summary>
public static class WebMapperDispatch
{
    // Shared across all callers to avoid repeated reflection for the same pair.
    // Concurrent writes are safe; duplicate resolution is a benign race.
    static readonly ConcurrentDictionary<(Type Source, Type Target), MethodInfo> Cache = new();

    /// <summary>
    /// Only public static, non-generic, non-void methods with exactly one parameter are candidates.
    /// A source/target pair is matched on the exact parameter and return types, and if two methods
    /// share a pair the first in reflection order wins.
    /// </summary>
    static readonly MethodInfo[] Mappings = typeof(WebMapper)
        .GetMethods(BindingFlags.Static | BindingFlags.Public)
        .Where(m =>
            !m.IsGenericMethodDefinition &&
            m.ReturnType != typeof(void) &&
            m.GetParameters().Length == 1)
        .ToArray();

    /// <summary>
    /// Materializes a strongly typed settings model from the string-keyed EnterpriseServer entity.
    /// </summary>
    /// <typeparam name="TModel">Target settings model type.</typeparam>
    /// <param name="source">String-keyed source entity.</param>
    /// <returns>Mapped settings model instance.</returns>
    public static TModel FromUserSettings<TModel>(UserSettings source)
        => (TModel)Map(source, typeof(UserSettings), typeof(TModel))!;

    /// <summary>
    /// Projects a strongly typed settings model onto the string-keyed EnterpriseServer entity.
    /// </summary>
    /// <param name="model">Strongly typed source model.</param>
    /// <returns>Mapped string-keyed settings entity.</returns>
    public static UserSettings ToUserSettings(object model)
    {
        ArgumentNullException.ThrowIfNull(model);

        // The runtime type is used, not the declared one, so a subclass model starts the walk from
        // its own type.
        return (UserSettings)Map(model, model.GetType(), typeof(UserSettings))!;
    }

    // Walks the source inheritance chain so derived WebMapper methods still route correctly
    // when the EnterpriseServer entity exposes a purposeful subclass.
    static object? Map(object source, Type sourceType, Type targetType)
    {
        // The walk follows base classes only, ending after object. Interfaces the source
        // implements are never tried.
        for (Type? current = sourceType; current is not null; current = current.BaseType)
        {
            // Misses are cached as null too, so each unmatched level is searched once. Under
            // contention the factory may run more than once for a key.
            var method = Cache.GetOrAdd((current, targetType), key =>
                Mappings.FirstOrDefault(m =>
                    m.ReturnType == key.Target &&
                    m.GetParameters()[0].ParameterType == key.Source));

            if (method is not null)
                return method.Invoke(null, [source]);
        }

        // Reached only when no type in the chain, including object, has a mapping to the target.
        throw new InvalidOperationException(
            $"No WebMapper mapping from {sourceType.Name} to {targetType.Name}.");
    }
}
