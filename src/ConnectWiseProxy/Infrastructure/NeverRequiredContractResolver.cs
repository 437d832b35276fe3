namespace ConnectWiseProxy.Infrastructure
{
    // ConnectWise responses leave out optional fields (and the "fields" query trims them further),
    // so every property is read as not required, whatever the generated [JsonProperty] says.
    public class NeverRequiredContractResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
    {
        protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(System.Reflection.MemberInfo member, Newtonsoft.Json.MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            property.Required = Newtonsoft.Json.Required.Default;
            return property;
        }
    }
}
