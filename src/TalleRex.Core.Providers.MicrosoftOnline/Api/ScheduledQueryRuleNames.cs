namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// Names of the scheduled query (log alert) rules the panel creates: the unique template name,
    /// then "-" and the resource name when one is given. Characters that ARM does not take in a
    /// resource name (&lt;&gt;*%&amp;:\?/#| and control characters) become '-', and trailing dots
    /// and spaces are dropped.
    /// </summary>
    public static class ScheduledQueryRuleNames
    {
        private const string InvalidNameCharacters = "<>*%&:\\?/#|";

        public static string Build(string templateName, string resourceName)
        {
            var name = string.IsNullOrWhiteSpace(resourceName) ? templateName : templateName + "-" + resourceName;
            if (name == null) return null;

            var chars = name.ToCharArray();
            for (var i = 0; i < chars.Length; i++)
            {
                if (char.IsControl(chars[i]) || InvalidNameCharacters.IndexOf(chars[i]) >= 0) chars[i] = '-';
            }

            return new string(chars).TrimEnd('.', ' ');
        }
    }
}
