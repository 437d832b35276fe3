/*
 * Holds the branding policy shared across the client and refreshes it on demand.
 * UpdateBrandingPolicy resolves the auth controller and the component bus from a service scope
 * created at construction. It then fetches the policy, stores it and publishes a
 * BrandingPolicyUpdatedEvent. The scope lives until Dispose.
 */
using BlazorComponentBus;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;

namespace TalleRex.Core.WebPortal.Client.Services;

public class CommonVariables : IDisposable
{
    private readonly IServiceScope _scope;

    public CommonVariables(IServiceProvider services)
    {
        // A private scope lets scoped services be resolved from this object; the services it
        // creates live as long as the scope.
        _scope = services.CreateScope();
    }
    
    public BrandingPolicy? BrandingPolicy { get; private set; }

    public async Task UpdateBrandingPolicy()
    {
        var authController = _scope.ServiceProvider.GetService<IAuthController>();
        if (authController == null)
        {
            throw new NotImplementedException("Can't instantiate IAuthController");
        }

        var bus = _scope.ServiceProvider.GetService<ComponentBus>()
                  ?? throw new NotImplementedException("Can't instantiate ComponentBus");
        
        // The property is set before publishing, so handlers that read BrandingPolicy instead of
        // the event payload still see the new value.
        BrandingPolicy = await authController.GetBrandingPolicy();

        bus.Publish(new BrandingPolicyUpdatedEvent { BrandingPolicy = BrandingPolicy });
    }

    public void Dispose()
    {
        _scope.Dispose();
        GC.SuppressFinalize(this);
    }
}
