/*
 * Wraps any object as an OpenAPI extension value. When the document is written, the object is
 * serialized with System.Text.Json as compact camelCase and emitted raw, so strings appear quoted
 * and anonymous objects appear as JSON objects.
 */
using System.Text.Json;
using Microsoft.OpenApi;

namespace TalleRex.Base.MvcWebApi.Extensions
{
    public class JsonOpenApiExtension : IOpenApiExtension
    {
        private readonly object _instance;

        public JsonOpenApiExtension(object instance)
        {
            _instance = instance;
        }

        public void Write(IOpenApiWriter writer, OpenApiSpecVersion specVersion)
        {
            // Serialize to JSON string
            string json = JsonSerializer.Serialize(_instance, new JsonSerializerOptions
            {
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                WriteIndented = false
            });

            // Write raw JSON directly to the OpenAPI writer
            writer.WriteRaw(json); 
        }
    }
}
