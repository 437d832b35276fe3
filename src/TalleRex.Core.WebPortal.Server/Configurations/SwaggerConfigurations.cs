using TalleRex.Base.MvcWebApi.Swagger;
using Microsoft.OpenApi;
using System.Reflection;

namespace TalleRex.Core.WebPortal.Server.Configurations
{
    public static class SwaggerConfigurations
    {
        public static void AddSwagger(this IServiceCollection services)
        {
            services.AddSwaggerGen(c =>
            {
                c.EnableAnnotations();

                // Map Swashbuckle's Object and Byte[] to OpenAPI-friendly equivalents
                c.MapOpaqueTypes();

                // Automation API v2 - for Sytera Automation Connector
                c.SwaggerDoc("automation", new OpenApiInfo
                {
                    Version = "2",
                    Title = "Sytera Automation Connector",
                    Description = "REST-based automation integration",
                });

                // Use operation ID from the route action of the API method (e.g. CreateUser)
                // rather than the generic method name (e.g. Index) which would clash
                c.CustomOperationIds(apiDesc => apiDesc.ActionDescriptor.RouteValues["action"]);

                // OAuth 2.0 for Automation API
                c.AddSecurityDefinition("oauth2", new OpenApiSecurityScheme
                {
                    Type = SecuritySchemeType.OAuth2,
                    Flows = new OpenApiOAuthFlows
                    {
                        AuthorizationCode = new OpenApiOAuthFlow
                        {
                            AuthorizationUrl = new Uri("/automation/authorize", UriKind.Relative),
                            TokenUrl = new Uri("/automation/token", UriKind.Relative),
                            Scopes = new Dictionary<string, string>
                            {
                                { "default", "Default scope" }
                            }
                        }
                    }
                });

                // Apply OAuth2 security to all automation endpoints
                c.AddSecurityRequirement(document => new OpenApiSecurityRequirement
                {
                    [new OpenApiSecuritySchemeReference("oauth2", document)] = ["default"]
                });

                // Only endpoints whose GroupName equals the document name appear, so an automation
                // action must declare group "automation" or it is left out.
                c.DocInclusionPredicate((docName, apiDesc) => apiDesc.GroupName == docName);

                // Used as an operation filter to load actions XML documentation
                string fileName = Assembly.GetExecutingAssembly().GetName().Name + ".xml";
                string filePath = Path.Combine(AppContext.BaseDirectory, fileName);
                if (File.Exists(filePath))
                {
                    c.IncludeXmlComments(filePath);
                }

                // Same filter type is registered both as an operation filter and as a schema
                // filter.
                c.OperationFilter<PowerAutomateFilter>();

                // UiPath data type is json-only
                c.OperationFilter<ForceJsonOnlyFilter>();

                c.SchemaFilter<PowerAutomateFilter>();
            });
        }
    }
}
