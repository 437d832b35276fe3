using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Base.Serialization
{
    /// <summary>
    /// Resolves the type names that JSON bodies carry ($type) only to known types: TalleRex types,
    /// primitives and the common value types, and arrays or generic collections of those. Any other
    /// name is refused, so a body cannot make the serializer create an arbitrary type.
    /// </summary>
    public class KnownTypesSerializationBinder : ISerializationBinder
    {
        private static readonly DefaultSerializationBinder Default = new DefaultSerializationBinder();

        private static readonly HashSet<Type> KnownSystemTypes = new HashSet<Type>
        {
            typeof(string), typeof(decimal), typeof(DateTime), typeof(DateTimeOffset), typeof(TimeSpan),
            typeof(Guid), typeof(Uri), typeof(object), typeof(System.Data.DataTable), typeof(System.Data.DataSet)
        };

        public Type BindToType(string assemblyName, string typeName)
        {
            Type type = Default.BindToType(assemblyName, typeName);

            if (!IsKnown(type))
            {
                throw new JsonSerializationException($"Type {typeName} is not allowed in a request.");
            }

            return type;
        }

        public void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            Default.BindToName(serializedType, out assemblyName, out typeName);
        }

        /// <summary>
        /// True for types of TalleRex assemblies, primitives, enums, the listed system types, and arrays,
        /// nullables and System.Collections.Generic types built only of known types.
        /// </summary>
        public static bool IsKnown(Type type)
        {
            if (type.IsArray)
            {
                return IsKnown(type.GetElementType());
            }

            if (type.IsGenericType && !type.IsGenericTypeDefinition)
            {
                Type definition = type.GetGenericTypeDefinition();
                bool knownDefinition = definition == typeof(Nullable<>)
                    || definition.Namespace == "System.Collections.Generic"
                    || IsTalleRex(definition);

                return knownDefinition && Array.TrueForAll(type.GetGenericArguments(), IsKnown);
            }

            return type.IsPrimitive || type.IsEnum || KnownSystemTypes.Contains(type) || IsTalleRex(type);
        }

        /// <summary>
        /// A type of one of the product's assemblies, told by the assembly name as
        /// DataTableJsonConverter does.
        /// </summary>
        private static bool IsTalleRex(Type type)
        {
            return type.Assembly.FullName?.StartsWith("TalleRex.", StringComparison.Ordinal) == true;
        }
    }
}
