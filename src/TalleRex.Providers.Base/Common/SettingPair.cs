namespace TalleRex.Providers.Base.Common
{
    public class SettingPair
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
