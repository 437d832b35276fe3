/*
 * Swashbuckle filter that adds Power Automate extensions to the generated OpenAPI document. For
 * each operation, it copies the method's visibility attribute into x-ms-visibility and attaches
 * x-ms-dynamic-list to parameters that carry a dynamic value attribute. For each schema, it
 * matches CLR properties to schema keys case-insensitively. It then applies field attributes
 * (summary, visibility, and enum replacement) and dynamic value attributes. CreateSettings builds
 * the dynamic-list payload shared by both paths.
 */
using Microsoft.AspNetCore.Mvc.ApiExplorer;
using Microsoft.OpenApi;
using TalleRex.Base.MvcWebApi.Attributes;
using TalleRex.Base.MvcWebApi.Extensions;
using Swashbuckle.AspNetCore.SwaggerGen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TalleRex.Base.MvcWebApi.Swagger
{
    public class PowerAutomateFilter : IOperationFilter, ISchemaFilter
    {
        // 1. Action Level (Operations)
        public void Apply(OpenApiOperation operation, OperationFilterContext context)
        {
            // 1.1 Visibility
            var actionsAttrs = context.MethodInfo.GetCustomAttributes(true).OfType<PowerAutomateActionsVisibilityAttribute>();
            // Only the first visibility attribute is used; the attribute's usage allows only one
            // per method.
            var actionsAttr = actionsAttrs.FirstOrDefault();
            {
                if (actionsAttr != null)
                {
                    operation.Extensions ??= new Dictionary<string, IOpenApiExtension>();
                    // ToString on the nullable gives the enum member name, which is lower-cased
                    // and serialized as a quoted JSON string; the indexer replaces any existing
                    // entry.
                    operation.Extensions["x-ms-visibility"] = new JsonOpenApiExtension(actionsAttr.Visibility.ToString().ToLower());
                }
            }

            // 1.2 Dynamic Values for Parameters
            foreach (var parameter in context.ApiDescription.ParameterDescriptions)
            {
                // API descriptions are matched to method parameters by exact, case-sensitive name;
                // a description with no matching method parameter is skipped.
                var paramInfo = context.MethodInfo.GetParameters().FirstOrDefault(p => p.Name == parameter.Name);
                
                if (paramInfo != null)
                {
                    var dynAttr = paramInfo.GetCustomAttribute<PowerAutomateDynamicValueAttribute>();
                    if (dynAttr != null)
                    {
                        // Find the corresponding OpenApiParameter
                        if (operation.Parameters?.FirstOrDefault(p => p.Name == parameter.Name) is OpenApiParameter oaParam)
                        {
                            var settings = CreateSettings(dynAttr);
                            oaParam.Extensions ??= new Dictionary<string, IOpenApiExtension>();
                            // Add is used here rather than the indexer, so an existing
                            // x-ms-dynamic-list entry on this parameter raises an exception
                            // instead of being replaced.
                            oaParam.Extensions.Add("x-ms-dynamic-list", new JsonOpenApiExtension(settings));
                        }
                    }
                }
            }
        }

        // 2. Schema Level (Models & Properties)
        public void Apply(IOpenApiSchema schema, SchemaFilterContext context)
        {
            var properties = context.Type.GetProperties();
            // Types with no public properties, and schemas without a property map, are left
            // unchanged.
            if (properties.Length == 0 || schema.Properties == null) return;

            // Map C# PropertyName -> OpenAPI Schema Key
            var propMap = schema.Properties.Keys.ToDictionary(k => k, k => k, System.StringComparer.OrdinalIgnoreCase);

            foreach (var prop in properties)
            {
                // The lookup goes through a case-insensitive map of schema keys, so a property
                // "ItemId" finds the key "itemId"; properties with no schema key are skipped.
                if (propMap.TryGetValue(prop.Name, out string schemaKey))
                {
                    var schemaProp = schema.Properties[schemaKey] as IOpenApiExtensible;
                    
                    // 2.1 Field Attribute (Summary & Visibility)
                    ApplyFieldInfo(prop, schemaProp, schema, schemaKey);

                    // 2.2 Dynamic Value Attribute
                    ApplyDynamicValue(prop, schemaProp, schema);
                }
            }
        }

        private void ApplyFieldInfo(PropertyInfo prop, IOpenApiExtensible schemaProp, IOpenApiSchema parentSchema, string schemaKey)
        {
            var fieldAttr = prop.GetCustomAttribute<PowerAutomateFieldAttribute>();
            if (fieldAttr == null) return;

            // 1. Handle Enums (AI & Power Automate integration)
            // Check if property is enum OR nullable enum
            Type enumType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;

            if (enumType.IsEnum)
            {
                // Example: an enum with members A and B yields Enum ["A","B"] and an x-ms-enum
                // whose parameters list {value:"A",title:"A"} and {value:"B",title:"B"}. Values
                // are member names, not numbers, and itemValuePath holds the enum type's name.
                var enumNames = Enum.GetNames(enumType);
                var dynamicListConfig = new
                {
                    itemValuePath = enumType.Name,
                    itemsSource = true,
                    parameters = enumNames.Select(x => new { value = x, title = x })
                };

                // Create a NEW schema that replaces the existing one
                var newSchema = new OpenApiSchema
                {
                    Type = JsonSchemaType.String, // Power Automate expects String for Enums
                    Format = null, // Remove integer format if any
                    Enum = enumNames.Select(x => System.Text.Json.Nodes.JsonValue.Create(x)).Cast<System.Text.Json.Nodes.JsonNode>().ToList(),

                    // Inject Power Automate Metadata
                    Extensions = new Dictionary<string, IOpenApiExtension>
                    {
                        { "x-ms-enum", new JsonOpenApiExtension(dynamicListConfig) }
                    }
                };

                // Overwrite the schema reference in the parent
                parentSchema.Properties[schemaKey] = newSchema;

                // IMPORTANT: Update the local variable so the subsequent Summary/Visibility 
                // logic applies to the NEW enum schema, not the old one.
                schemaProp = parentSchema.Properties[schemaKey] as IOpenApiExtensible;
            }

            // A null or empty summary writes no x-ms-summary; otherwise the indexer replaces any
            // existing entry.
            if (!string.IsNullOrEmpty(fieldAttr.Summary))
            {
                schemaProp.Extensions ??= new Dictionary<string, IOpenApiExtension>();
                schemaProp.Extensions["x-ms-summary"] = new JsonOpenApiExtension(fieldAttr.Summary);
            }

            // The summary-only constructor leaves Visibility null, so no x-ms-visibility is
            // written for it.
            if (fieldAttr.Visibility.HasValue)
            {
                schemaProp.Extensions ??= new Dictionary<string, IOpenApiExtension>();
                schemaProp.Extensions["x-ms-visibility"] = new JsonOpenApiExtension(fieldAttr.Visibility.ToString().ToLower());
            }
        }

        private void ApplyDynamicValue(PropertyInfo prop, IOpenApiExtensible schemaProp, IOpenApiSchema parentSchema)
        {
            var attr = prop.GetCustomAttribute<PowerAutomateDynamicValueAttribute>();
            if (attr == null) return;

            var settings = CreateSettings(attr);

            // Handle Dependents (Cascading Dropdowns)
            if (!string.IsNullOrEmpty(attr.LookupParam) && !string.IsNullOrEmpty(attr.SourceParam))
            {
                // The source key is resolved case-insensitively among sibling schema keys, so the
                // reference uses the serialized name.
                var actualSourceKey = parentSchema.Properties.Keys
                    .FirstOrDefault(k => k.Equals(attr.SourceParam, System.StringComparison.OrdinalIgnoreCase));

                // Example: SourceParam "Country" with a sibling key "country" gives
                // "body/country"; if no key matches, the raw SourceParam is used.
                string sourcePathValue = (actualSourceKey != null) 
                    ? $"body/{actualSourceKey}" 
                    : attr.SourceParam; // Fallback

                // Serialized as {"ref": path}; the @ prefix only lets the C# keyword serve as a
                // property name.
                settings.Parameters = new Dictionary<string, object>
                {
                    [attr.LookupParam] = new { @ref = sourcePathValue }
                };
            }

            schemaProp.Extensions ??= new Dictionary<string, IOpenApiExtension>();
            // Add throws if this property schema already carries x-ms-dynamic-list.
            schemaProp.Extensions.Add("x-ms-dynamic-list", new JsonOpenApiExtension(settings));
        }

        /// <summary>
        /// Parameters stays null here, so it is omitted from the JSON unless ApplyDynamicValue
        /// fills it.
        /// </summary>
        private DynamicValueSettings CreateSettings(PowerAutomateDynamicValueAttribute attr)
        {
            return new DynamicValueSettings
            {
                OperationId = attr.OperationId,
                ValuePath = attr.ValuePath,
                ValueTitle = attr.ValueTitle
                // Parameters set externally if needed
            };
        }
    }
}
