namespace TalleRex.Providers.Base.ExchangeOnlineServices.Enums;

public enum UseMapiRichTextFormats
{
    Never,
    Always,
    UseDefaultSettings
}
