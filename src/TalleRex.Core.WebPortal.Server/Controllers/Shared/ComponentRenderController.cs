using TalleRex.Core.WebPortal.Components.DataTable.Models;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Server.Controllers.Shared
{
    [Authorize]
    [ApiController]
    [Route("api/Shared/[controller]/[action]")]
    public class ComponentRenderController : ControllerBaseExt
    {
        private readonly ComponentRenderService _componentRenderService;

        public ComponentRenderController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, ComponentRenderService componentRenderService) : base(proxies, authorizedUser)
        {
            _componentRenderService = componentRenderService;
        }

        [HttpPost]
        public async Task<string> Render(ComponentRenderOptions options)
        {
            if (options.ComponentType == null)
            {
                return string.Empty;
            }

            if (options.ModelType == null)
            {
                return string.Empty;
            }

            var modelType = Type.GetType(options.ModelType);

            var parameters = options.Parameters
                .Select(p => new KeyValuePair<string, object>(p.Key, JsonConvert.DeserializeObject(p.Value, modelType)))
                .ToDictionary(p => p.Key, p => p.Value);

            var cellView = await _componentRenderService.RenderComponentAsync(Type.GetType(options.ComponentType), parameters);
            return cellView;
        }
    }
}
