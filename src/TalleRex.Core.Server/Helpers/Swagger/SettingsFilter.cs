/*
 * Swashbuckle operation filter that adds a required "Settings" header parameter to every
 * documented operation. This matches the header ApiControllerBase parses, and the description
 * shows the expected JSON shape.
 */
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace TalleRex.Core.Server.Helpers.Swagger;

public class SettingsFilter : IOperationFilter
{
    public void Apply(OpenApiOperation operation, OperationFilterContext context)
    {
        // Operations without parameters have a null list, so one is created before the header is
        // added.
        if (operation.Parameters == null)
        {
            operation.Parameters = [];
        }

        operation.Parameters.Add(new OpenApiParameter()
        {
            Name = "Settings",
            In = ParameterLocation.Header,
            Required = true,
            Description = "{'Settings': ['string'],'SecureHeader': true}"
        });
    }
}
