namespace TalleRex.Core.WebPortal.Shared.Consts;

/// <summary>
/// Localization keys that the pages name through nameof: each key is its member's name.
/// </summary>
public static class Localization
{
    public static class AssetSections
    {
        public const string ConfirmDelete = nameof(ConfirmDelete);
        public const string UsageModalCaption = nameof(UsageModalCaption);
        public const string UsageModalExcelCaption = nameof(UsageModalExcelCaption);
    }

    public static class PasswordEditor
    {
        public const string TypeLabel = nameof(TypeLabel);
        public const string TypeValue = nameof(TypeValue);
        public const string Description = nameof(Description);
        public const string Password = nameof(Password);
        public const string MfaSecret = nameof(MfaSecret);
        public const string Submit = nameof(Submit);
    }
}
