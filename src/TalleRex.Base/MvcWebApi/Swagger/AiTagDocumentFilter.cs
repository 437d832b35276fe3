/*
 * Sets OpenAPI tag descriptions from the Description of AiExposedAttribute on controller classes.
 * It takes each controller name once from the API descriptions, reflects the controller type for
 * the attribute, then updates a matching tag or adds a new one. Names are compared
 * case-insensitively throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;
using Microsoft.AspNetCore.Mvc.Controllers;
using TalleRex.Base.MvcWebApi.Attributes;

namespace TalleRex.Base.MvcWebApi.Swagger
{
    /// <summary>
    /// Applies [AiExposed] controller descriptions as the OpenAPI tag descriptions.
    /// </summary>
    public class AiTagDocumentFilter : IDocumentFilter
    {
        public void Apply(OpenApiDocument document, DocumentFilterContext context)
        {
            var tagDescriptions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var api in context.ApiDescriptions)
            {
                if (api.ActionDescriptor is not ControllerActionDescriptor cad)
                {
                    continue;
                }

                var controllerName = cad.ControllerName;
                // Only controllers with a description are recorded, so a controller without one is
                // reflected again for each of its actions.
                if (string.IsNullOrEmpty(controllerName) || tagDescriptions.ContainsKey(controllerName))
                {
                    continue;
                }

                // The attribute is read from the controller class, including base classes, never
                // from actions, so action descriptions never become tag text.
                var attr = cad.ControllerTypeInfo
                    .AsType()
                    .GetCustomAttributes(typeof(AiExposedAttribute), true)
                    .OfType<AiExposedAttribute>()
                    .FirstOrDefault();

                var desc = attr?.Description;
                if (!string.IsNullOrWhiteSpace(desc))
                {
                    tagDescriptions[controllerName] = desc;
                }
            }

            if (tagDescriptions.Count == 0)
            {
                return;
            }

            document.Tags ??= new HashSet<OpenApiTag>();

            foreach (var kvp in tagDescriptions)
            {
                var existing = document.Tags.FirstOrDefault(t =>
                    string.Equals(t.Name, kvp.Key, StringComparison.OrdinalIgnoreCase));

                if (existing != null)
                {
                    // An existing tag description is replaced, unlike parameter descriptions in
                    // AiOperationFilter, which are only filled when blank.
                    existing.Description = kvp.Value;
                }
                else
                {
                    document.Tags.Add(new OpenApiTag
                    {
                        Name = kvp.Key,
                        Description = kvp.Value
                    });
                }
            }
        }
    }
}
