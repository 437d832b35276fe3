/*
 * Extends SwaggerGenOptions so DataSet, DataTable and DataView appear as plain described objects
 * and System.Type as a string. Without this, Swashbuckle would generate schemas by reflecting over
 * their members. Each MapType registers a factory that builds a fresh schema whenever the type is
 * encountered. Call it while configuring SwaggerGen.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace TalleRex.Base.MvcWebApi.Swagger
{
    public static class SwaggerOpaqueTypes
    {
        /// <summary>
        /// Registers opaque OpenAPI schemas for ADO.NET and reflection types that should not be expanded.
        /// </summary>
        public static void MapOpaqueTypes(this SwaggerGenOptions options)
        {
            options.MapType<System.Data.DataSet>(() => new OpenApiSchema
            {
                Type = JsonSchemaType.Object,
                Description = "A data set (tables of rows).",
            });

            options.MapType<System.Data.DataTable>(() => new OpenApiSchema
            {
                Type = JsonSchemaType.Object,
                Description = "A table of rows.",
            });

            options.MapType<System.Data.DataView>(() => new OpenApiSchema
            {
                Type = JsonSchemaType.Object,
                Description = "A table of rows.",
            });

            // The type name is given only as a string, with no format or pattern limiting its
            // content.
            options.MapType<System.Type>(() => new OpenApiSchema
            {
                Type = JsonSchemaType.String,
                Description = "A type name.",
            });
        }
    }
}
