/*
 * Enriches each Swagger operation whose action or declaring controller carries AiExposedAttribute:
 * it always adds an x-ai-exposed flag and, when the action-level attribute has a description, an
 * x-ai-description. It also fills blank parameter descriptions from hint tables keyed by the type
 * names of the parameters' attributes. It adds x-ai-scope when AiParameterScope resolves any
 * scopes for the method. Hints are found by reflecting over each C# parameter's attributes and
 * matching them by simple type name. UserIdWithPermAttribute is the one case whose text is built
 * from the attribute instance's member values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;
using TalleRex.Base.MvcWebApi.Attributes;
using TalleRex.Base.MvcWebApi.Extensions;

namespace TalleRex.Base.MvcWebApi.Swagger
{
    /// <summary>
    /// Marca as operações publicadas para uso por IA com a extensão <c>x-ai-exposed: true</c>
    /// e adiciona <c>x-ai-description</c> quando o atributo <see cref="AiExposedAttribute"/> da ação traz
    /// descrição.
    /// Também preenche o campo <c>description</c> de parâmetros que possuem atributos de acesso
    /// (UserIdAttribute, OrgItemIdAttribute, PackageIdAttribute, GroupNameAttribute...) quando ele
    /// está vazio, e emite <c>x-ai-scope</c> com os escopos dos parâmetros.
    /// </summary>
    public class AiOperationFilter : IOperationFilter
    {
        // Access attributes, mapped by their type name.
        private static readonly Dictionary<string, string> UserIdHints = new Dictionary<string, string>
        {
            ["UserIdAttribute"] = "TalleRex user id. The caller must have hierarchy access to this user.",
            ["UserIdHelperAttribute"] = "TalleRex user id (obtain via GetUsers / GetUserById).",
            ["AccessUserIdsAttribute"] = "Array of TalleRex user ids. The caller must have hierarchy access to each one.",
        };

        /// <summary>
        /// Keys are matched against Type.Name with the default ordinal comparer, so matching is
        /// case-sensitive and ignores namespaces.
        /// </summary>
        private static readonly Dictionary<string, string> OrgHints = new Dictionary<string, string>
        {
            ["OrgItemIdAttribute"] = "Hosted organization item id (ItemId from GetOrganizations). The caller must have access to this organization.",
            ["ServiceItemIdAttribute"] = "Service item id (a mail account, FTP account, site collection...; not an organization id). The caller must have access to the package of the item.",
            ["OrgUserIdHelperAttribute"] = "Organization user id (account id inside a hosted organization).",
        };

        private static readonly Dictionary<string, string> PackageHints = new Dictionary<string, string>
        {
            ["PackageIdAttribute"] = "Hosting package id. The caller must have access to this package.",
        };

        private static readonly Dictionary<string, string> ResourceHints = new Dictionary<string, string>
        {
            ["GroupNameAttribute"] = "Resource group name (e.g. 'Os', 'Mail', 'Dns', 'Exchange'). Maps to a permission via GroupNameToPermMapper.",
            ["AuditLogIdHelperAttribute"] = "Audit log record id (LogID from GetAuditLogRecordsPaged).",
            ["AuditLogArchiveIdHelperAttribute"] = "Audit log archive record id.",
            ["PeerRoleHelperAttribute"] = "Peer role id visible to the current user.",
            ["PeerRoleIdHelperAttribute"] = "Peer role id visible to the current user.",
            ["DocIdHelperAttribute"] = "Document id.",
            ["HostingPlanIdHelperAttribute"] = "Hosting plan or hosting add-on id (PlanId from GetHostingPlansArray / GetHostingAddonsArray). The caller must administer the plan or own a package on it.",
            ["LinkedItemIdHelperAttribute"] = "Linked item id (a service item the caller has access to).",
            ["AccessItemIdHelperAttribute"] = "Access-controlled item id (any item kind permitted by the action's access check).",
            ["AssetQrCodeHelperAttribute"] = "Asset QR code value used to look up the corresponding asset.",
            ["RequestAccessForItemDataHelperAttribute"] = "Item id the caller is requesting access to.",
        };

        /// <summary>
        /// The action-level attribute takes precedence for exposure, but only its Description feeds
        /// x-ai-description, so an operation exposed solely through its controller gets the flag
        /// without a description.
        /// </summary>
        public void Apply(OpenApiOperation operation, OperationFilterContext context)
        {
            // Passing true lets an attribute declared on an overridden base method count, subject
            // to the attribute's own inheritance setting.
            var action = context.MethodInfo.GetCustomAttributes(true).OfType<AiExposedAttribute>().FirstOrDefault();
            // DeclaringType is the class that declares the method, which for an inherited action
            // is the base controller rather than the derived one.
            var controller = context.MethodInfo.DeclaringType?
                                    .GetCustomAttributes(true).OfType<AiExposedAttribute>().FirstOrDefault();

            var attr = action ?? controller;
            if (attr == null)
            {
                // Returning here also skips parameter hints and scopes, so those are published
                // only for exposed operations.
                return;
            }

            // x-ai-exposed flags the exposed operations; it is what marks an operation as exposed,
            // so it is always emitted.
            operation.Extensions ??= new Dictionary<string, IOpenApiExtension>();
            operation.Extensions["x-ai-exposed"] = new JsonOpenApiExtension(true);

            // x-ai-description is an optional detail: only emitted when the action's attribute has one.
            var desc = action?.Description;
            if (!string.IsNullOrWhiteSpace(desc))
            {
                operation.Extensions["x-ai-description"] = new JsonOpenApiExtension(desc);
            }

            FillParameterDescriptionsFromAccessAttributes(operation, context);
            EmitParameterScopes(operation, context);
        }

        private static void EmitParameterScopes(OpenApiOperation operation, OperationFilterContext context)
        {
            // No x-ai-scope key is written for an empty result, so consumers must read its absence
            // as no scopes.
            var scopes = AiParameterScope.ResolveAll(context.MethodInfo);
            if (scopes.Count == 0)
            {
                return;
            }

            // Apply has already set Extensions before calling this method, so this guard is
            // defensive.
            operation.Extensions ??= new Dictionary<string, IOpenApiExtension>();
            operation.Extensions["x-ai-scope"] = new JsonOpenApiExtension(scopes);
        }

        /// <summary>
        /// Only descriptions that are null, empty or whitespace are filled. Existing text is never
        /// overwritten.
        /// </summary>
        private static void FillParameterDescriptionsFromAccessAttributes(OpenApiOperation operation, OperationFilterContext context)
        {
            var parameters = context.MethodInfo.GetParameters();
            if (parameters.Length == 0)
            {
                // A method with no parameters has nothing to match, so both passes are skipped.
                return;
            }

            // Query, route, header and cookie parameters carry the description on the operation's
            // OpenApiParameter list.
            if (operation.Parameters != null)
            {
                foreach (var openApiParam in operation.Parameters)
                {
                    // Only concrete OpenApiParameter instances are edited; other entries in the
                    // list are left as they are.
                    if (openApiParam is not OpenApiParameter p) continue;
                    if (!string.IsNullOrWhiteSpace(p.Description)) continue;

                    // Example: a published parameter named "userid" matches a C# parameter userId.
                    // If the published name differs from the C# name, nothing matches and the
                    // parameter keeps its blank description.
                    var pi = parameters.FirstOrDefault(
                        x => string.Equals(x.Name, openApiParam.Name, StringComparison.OrdinalIgnoreCase));
                    if (pi == null) continue;

                    var hint = BuildHintFromAccessAttributes(pi);
                    if (!string.IsNullOrEmpty(hint))
                    {
                        p.Description = hint;
                    }
                }
            }

            // Body parameters belong on the schema's properties.
            if (operation.RequestBody?.Content != null
                && operation.RequestBody.Content.TryGetValue("application/json", out var mediaType)
                && mediaType?.Schema is OpenApiSchema bodySchema
                && bodySchema.Properties != null)
            {
                // Only an application/json body whose schema is an OpenApiSchema with Properties
                // is handled. Each method parameter is looked up as a property key by its name,
                // using the dictionary's own key comparison.
                foreach (var pi in parameters)
                {
                    // A parameter name can be null, and a null key would make a Dictionary lookup
                    // throw.
                    if (string.IsNullOrEmpty(pi.Name)) continue;
                    if (!bodySchema.Properties.TryGetValue(pi.Name, out var propSchema)) continue;
                    if (propSchema is not OpenApiSchema s) continue;
                    if (!string.IsNullOrWhiteSpace(s.Description)) continue;

                    var hint = BuildHintFromAccessAttributes(pi);
                    if (!string.IsNullOrEmpty(hint))
                    {
                        s.Description = hint;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the hint of the first attribute, in GetCustomAttributes order, whose type name
        /// is known. Within one attribute, the user, organization, package and resource tables are
        /// tried in that order. Example: a parameter marked only with PackageIdAttribute misses the
        /// first two tables and gets the package hint. Returns null when nothing matches.
        /// </summary>
        private static string? BuildHintFromAccessAttributes(ParameterInfo pi)
        {
            foreach (var attr in pi.GetCustomAttributes(true))
            {
                if (attr == null) continue;
                var typeName = attr.GetType().Name;
                if (UserIdHints.TryGetValue(typeName, out var userHint)) return userHint;
                if (OrgHints.TryGetValue(typeName, out var orgHint)) return orgHint;
                if (PackageHints.TryGetValue(typeName, out var pkgHint)) return pkgHint;
                if (ResourceHints.TryGetValue(typeName, out var resHint)) return resHint;

                // UserIdWithPermAttribute carries a peer permission, so its hint is built from its values.
                if (typeName == "UserIdWithPermAttribute")
                {
                    // This check runs after the table lookups for the same attribute, so an
                    // earlier attribute on the parameter that has a table entry wins.
                    return BuildUserIdWithPermHint(attr);
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the description for user id parameters that carry a peer-permission constraint.
        /// </summary>
        private static string BuildUserIdWithPermHint(object attr)
        {
            // Several member names are tried, and the first non-null value wins; values are
            // formatted through string interpolation. Example: a perm value P and an accessType
            // value A produce "Requires 'P.A' peer permission".
            var t = attr.GetType();
            var perm = TryGetMemberValue(t, attr, "customerPermission")
                      ?? TryGetMemberValue(t, attr, "CustomerPermission")
                      ?? TryGetMemberValue(t, attr, "Perm")
                      ?? TryGetMemberValue(t, attr, "Permission");
            var accessType = TryGetMemberValue(t, attr, "accessType")
                             ?? TryGetMemberValue(t, attr, "AccessType");

            // With both values the hint names perm.accessType and with perm alone it names perm.
            // An accessType without perm is ignored, and the generic text is used.
            if (perm != null && accessType != null)
            {
                return $"TalleRex user id. Requires '{perm}.{accessType}' peer permission on the target user.";
            }
            if (perm != null)
            {
                return $"TalleRex user id. Requires '{perm}' peer permission on the target user.";
            }
            return "TalleRex user id. Requires a peer permission against the target user — see [UserIdWithPerm].";
        }

        /// <summary>
        /// Looks up a readable instance property, then an instance field, with that exact name,
        /// public or not. It then looks for any instance field whose name contains the name
        /// case-insensitively; for example, "Perm" also matches a field named customerPermission. A
        /// read that throws is swallowed and the search continues, while a successful read of null
        /// ends the search.
        /// </summary>
        private static object? TryGetMemberValue(Type t, object instance, string name)
        {
            var prop = t.GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (prop != null && prop.CanRead)
            {
                try { return prop.GetValue(instance); } catch { }
            }
            var field = t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (field != null)
            {
                try { return field.GetValue(instance); } catch { }
            }
            // Fallback: find the first field whose name contains the requested token.
            foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                // Reflection does not guarantee GetFields order, so when several fields match,
                // which one is read may vary.
                if (f.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    try { return f.GetValue(instance); } catch { }
                }
            }
            return null;
        }
    }
}
