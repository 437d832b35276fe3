namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// A phone number and its extension kept in one directory phone field as "number x extension"
    /// (e.g. "+1 555 0100 x42"); builds that form and splits it back.
    /// </summary>
    public static class ADPhoneFormatUtils
    {
        private const string ExtensionSeparator = " x";

        public static string BuildPhoneWithExtension(string phone, string extension) =>
            string.IsNullOrWhiteSpace(extension) ? phone : phone + ExtensionSeparator + extension.Trim();

        public static string GetPhoneNumberWithoutExtension(string phone)
        {
            var index = IndexOfExtension(phone);
            return index < 0 ? phone : phone.Substring(0, index).TrimEnd();
        }

        public static string GetExtensionFromPhoneNumber(string phone)
        {
            var index = IndexOfExtension(phone);
            return index < 0 ? null : phone.Substring(index + ExtensionSeparator.Length).Trim();
        }

        private static int IndexOfExtension(string phone) =>
            phone == null ? -1 : phone.LastIndexOf(ExtensionSeparator, StringComparison.OrdinalIgnoreCase);
    }
}
