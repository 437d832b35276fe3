/*
 * Resolves the IValidator<T> registered for a runtime type by closing the generic interface over
 * that type and asking a newly created DI scope, returning null when none is registered.
 */
using FluentValidation;
using Microsoft.Extensions.DependencyInjection;

namespace TalleRex.Core.WebPortal.Validators.DependencyInjection;

public class FluentValidatorFactory : IFluentValidatorFactory
{
    private readonly IServiceProvider _serviceProvider;
    
    public FluentValidatorFactory(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public IValidator? GetValidatorFor(Type type)
    {
        var validatorType = typeof(IValidator<>).MakeGenericType(type);
        using var scope = _serviceProvider.CreateScope();
        
        return (IValidator?) scope.ServiceProvider.GetService(validatorType);
    }
}
