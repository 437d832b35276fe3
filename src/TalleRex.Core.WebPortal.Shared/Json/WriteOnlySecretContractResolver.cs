/*
 * Json.NET contract resolver that never writes members marked with WriteOnlySecretAttribute,
 * inherited attributes included, while leaving their deserialization alone. All other properties
 * behave as with DefaultContractResolver under the given naming strategy; a null strategy keeps
 * the declared names.
 */
using System.Reflection;
using TalleRex.Core.WebPortal.Dto.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.WebPortal.Shared.Json;

public sealed class WriteOnlySecretContractResolver : DefaultContractResolver
{
    public WriteOnlySecretContractResolver(NamingStrategy? namingStrategy = null)
    {
        NamingStrategy = namingStrategy;
    }

    protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
    {
        var property = base.CreateProperty(member, memberSerialization);

        if (member.GetCustomAttribute<WriteOnlySecretAttribute>(true) is not null)
            property.ShouldSerialize = _ => false;

        return property;
    }
}
