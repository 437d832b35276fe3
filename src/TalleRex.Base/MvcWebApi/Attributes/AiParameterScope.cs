using System;
using System.Collections.Generic;
using System.Reflection;

namespace TalleRex.Base.MvcWebApi.Attributes
{
    /// <summary>
    /// Describes how a reflected action parameter should be filled by an AI caller.
    /// Existing service APIs already encode this intent with context-resolver attributes
    /// (e.g. OrgItemId resolves the organization context from an itemId). This class
    /// centralizes that interpretation without adding new attributes to every API.
    /// </summary>
    public static class AiParameterScope
    {
        /// <summary>
        /// Extension key under which a resolved scope is published.
        /// </summary>
        public const string ExtensionName = "x-ai-scope";

        // Values name the ownership id spaces. They are intentionally plain strings.
        public const string Organization = "organization";
        public const string Package = "package";
        public const string User = "user";
        /// <summary>
        /// Only ServiceItemIdAttribute yields this value. The parameter name "itemId" maps to
        /// Organization, not to ServiceItem.
        /// </summary>
        public const string ServiceItem = "item";

        /// <summary>
        /// Returns parameter name to scope, with ordinal keys. A null method gives an empty map,
        /// and parameters without a scope are absent.
        /// </summary>
        public static Dictionary<string, string> ResolveAll(MethodInfo method)
        {
            var result = new Dictionary<string, string>(StringComparer.Ordinal);
            if (method == null)
            {
                return result;
            }

            foreach (var parameter in method.GetParameters())
            {
                var scope = Resolve(parameter);
                if (scope != null && parameter.Name != null)
                {
                    result[parameter.Name] = scope;
                }
            }

            return result;
        }

        public static string Resolve(ParameterInfo parameter)
        {
            // Attributes win over the name: an "itemId" parameter carrying ServiceItemIdAttribute
            // resolves to "item", not "organization".
            return parameter == null ? null : FromAttributes(parameter) ?? FromName(parameter.Name);
        }

        public static string FromAttributes(ParameterInfo parameter)
        {
            if (parameter == null)
            {
                return null;
            }

            // The first recognised attribute in reflection order decides the scope.
            foreach (var attribute in parameter.GetCustomAttributes(inherit: true))
            {
                // Matching uses the short type name, so a class with one of these names in any
                // namespace counts. A subclass with a different name does not.
                switch (attribute?.GetType().Name)
                {
                    case "OrgItemIdAttribute":
                        return Organization;

                    case "PackageIdAttribute":
                        return Package;

                    case "ServiceItemIdAttribute":
                        return ServiceItem;

                    case "AccessUserIdsAttribute":
                    case "UserIdAttribute":
                    case "UserIdWithPermAttribute":
                    case "UserIdHelperAttribute":
                        return User;
                }
            }

            return null;
        }

        public static string FromName(string name)
        {
            // Case-insensitive: "ItemId" and "itemid" match alike. Names not listed, such as "id",
            // give null.
            switch (name?.ToLowerInvariant())
            {
                case "itemid":
                case "orgitemid":
                case "organizationitemid":
                case "organizationid":
                case "orgid":
                    return Organization;

                case "packageid":
                    return Package;

                case "userid":
                    return User;

                default:
                    return null;
            }
        }
    }
}
