/*
 * Renders a server-side component to a string for a caller that posts a component type name, a
 * model type name and JSON-encoded parameter values. Both names are resolved to types and checked
 * against the app's known types and the component's declared parameters. Each value is then
 * deserialized into the model type and handed to ComponentRenderService. A missing or rejected
 * type or parameter name yields an empty string rather than an error.
 */
using TalleRex.Base.Serialization;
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

            // Type.GetType returns null for a name it cannot resolve, and the check below turns
            // that into an empty result.
            var modelType = Type.GetType(options.ModelType);
            var componentType = Type.GetType(options.ComponentType);

            // Only a component of the app's own assemblies is rendered, and each value goes to a parameter
            // that the component declares to take the model type, itself a type of the app or a plain one.
            if (componentType == null || !typeof(Microsoft.AspNetCore.Components.ComponentBase).IsAssignableFrom(componentType)
                || !KnownTypesSerializationBinder.IsKnown(componentType) || modelType == null || !KnownTypesSerializationBinder.IsKnown(modelType)
                || options.Parameters.Keys.Any(key => componentType.GetProperty(key) is not { } property
                    || !Attribute.IsDefined(property, typeof(Microsoft.AspNetCore.Components.ParameterAttribute)) || !property.PropertyType.IsAssignableFrom(modelType)))
            {
                return string.Empty;
            }

            // Every value is deserialized into the same model type, so a body with Parameters
            // {"Item": "{...}"} becomes {"Item": <modelType instance>}. A value that fails to
            // parse is not caught here.
            var parameters = options.Parameters
                .Select(p => new KeyValuePair<string, object>(p.Key, JsonConvert.DeserializeObject(p.Value, modelType)))
                .ToDictionary(p => p.Key, p => p.Value);

            // The result is the string the service produces for the component built with these
            // parameters.
            var cellView = await _componentRenderService.RenderComponentAsync(componentType, parameters);
            return cellView;
        }
    }
}
