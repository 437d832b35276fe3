using System.Collections.Generic;
using System.Linq;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace TalleRex.Base.MvcWebApi.Swagger
{
    /// <summary>
    /// Leaves only the JSON media type on request bodies and responses that offer it, for clients
    /// that read JSON only (UiPath). Bodies without a JSON form (file downloads) keep theirs.
    /// </summary>
    public class ForceJsonOnlyFilter : IOperationFilter
    {
        private const string JsonMediaType = "application/json";

        public void Apply(OpenApiOperation operation, OperationFilterContext context)
        {
            KeepJsonOnly(operation.RequestBody?.Content);

            if (operation.Responses != null)
            {
                foreach (var response in operation.Responses.Values)
                {
                    KeepJsonOnly(response?.Content);
                }
            }
        }

        private static void KeepJsonOnly<T>(IDictionary<string, T> content)
        {
            if (content == null || !content.ContainsKey(JsonMediaType))
            {
                return;
            }

            foreach (var mediaType in content.Keys.Where(k => k != JsonMediaType).ToList())
            {
                content.Remove(mediaType);
            }
        }
    }
}
