/*
 * Keeps the branding policy loaded from the auth controller. The constructor opens a service scope
 * that lives until Dispose. UpdateBrandingPolicy resolves the controller from that scope on each
 * call and replaces BrandingPolicy, which stays unset until the first update completes.
 */
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Auth;

namespace TalleRex.Core.WebDavPortal.Client.Services
{
    public class CommonVariables : IDisposable
    {
        private readonly IServiceScope _scope;

        public CommonVariables(IServiceProvider services)
        {
            _scope = services.CreateScope();
        }

        public BrandingPolicy BrandingPolicy { get; private set; }
        public async Task UpdateBrandingPolicy()
        {
            var settingsController = _scope.ServiceProvider.GetService<IAuthController>() ?? throw new NotImplementedException("Can't instantiate IAuthController");
            BrandingPolicy = await settingsController.GetBrandingPolicy();
        }

        public void Dispose()
        {
            _scope.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
