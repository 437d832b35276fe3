/*
 * Finds a type's registered validator at runtime by closing IValidator<T> over that type and
 * querying the service provider.
 */
using FluentValidation;
using Microsoft.Extensions.DependencyInjection;

namespace TalleRex.Core.WebDavPortal.Validators.DependencyInjection;

public interface IFluentValidatorFactory
{
    IValidator GetValidatorFor(Type type);
}

public class FluentValidatorFactory(IServiceProvider serviceProvider) : IFluentValidatorFactory
{
    public IValidator GetValidatorFor(Type type)
    {
        var typeVal = typeof(IValidator<>).MakeGenericType(type);
        // Yields null when no validator is registered for the type.
        return (IValidator)serviceProvider.GetService(typeVal);
    }
}
