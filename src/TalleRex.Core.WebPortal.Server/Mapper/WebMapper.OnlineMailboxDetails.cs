using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices.Enums;
using Riok.Mapperly.Abstractions;
using ExchangeOnlineDistributionGroupTableItem = TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineDistributionGroupTableItem;
using ExchangeOnlineMailboxMailTips = TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxMailTips;
using ExchangeOnlineMailboxMemberOf = TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxMemberOf;
using ExchangeOnlineMailboxRule = TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxRule;
using ExchangeOnlineMailboxUsage = TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxUsage;
using ExchangeOnlineMobileDevice = TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMobileDevice;
using ExchangeOnlineOutOfOffice = TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineOutOfOffice;
using ExchangeOnlineDistributionGroupTableItemUi = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineDistributionGroupTableItemUi;
using ExchangeOnlineMailboxMailTipsUi = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMailboxMailTipsUi;
using ExchangeOnlineMailboxMemberOfUi = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMailboxMemberOfUi;
using ExchangeOnlineMailboxRuleUi = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMailboxRuleUi;
using ExchangeOnlineMailboxUsageUi = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMailboxUsageUi;
using ExchangeOnlineMobileDeviceUi = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMobileDeviceUi;
using ExchangeOnlineOutOfOfficeUi = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineOutOfOfficeUi;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{           
    #region Exchange Online

    /// <summary>
    /// Converts an Exchange Online mailbox rule from UI format to the provider format.
    /// </summary>
    /// <param name="source">The UI model containing mailbox rule data.</param>
    /// <returns>An <see cref="ExchangeOnlineMailboxRule"/> instance if <paramref name="source"/> is not null; otherwise, null.</returns>
    [MapProperty(nameof(ExchangeOnlineMailboxRuleUi.MailboxRuleId), nameof(ExchangeOnlineMailboxRule.MailboxRuleID))]
    [MapperIgnoreTarget(nameof(ExchangeOnlineMailboxRule.MailboxPrincipalName))]
    [MapperIgnoreTarget(nameof(ExchangeOnlineMailboxRule.Name))]
    [MapperIgnoreTarget(nameof(ExchangeOnlineMailboxRule.Ruleid))]
    [MapperIgnoreTarget(nameof(ExchangeOnlineMailboxRule.Priority))]
    public static partial ExchangeOnlineMailboxRule? ToExchangeOnlineMailboxRule(ExchangeOnlineMailboxRuleUi? source);
    
    /// <summary>
    /// Converts a provider Exchange Online mailbox usage object to its UI representation.
    /// </summary>
    /// <param name="source">The source Exchange Online mailbox usage object containing usage and quota information.</param>
    /// <returns>
    /// An <see cref="ExchangeOnlineMailboxUsageUi"/> instance representing the converted mailbox usage data, or <see langword="null"/> if the source is null.
    /// </returns>
    public static partial ExchangeOnlineMailboxUsageUi? ToExchangeOnlineMailboxUsageUi(this ExchangeOnlineMailboxUsage? source);
    
    /// <summary>
    /// Converts an ExchangeOnlineMailboxMailTips object to its UI representation.
    /// </summary>
    /// <param name="source">The source ExchangeOnlineMailboxMailTips object to convert. Can be null.</param>
    /// <returns>An ExchangeOnlineMailboxMailTipsUi object representing the UI data, or null if the source is null.</returns>
    public static partial ExchangeOnlineMailboxMailTipsUi? ToExchangeOnlineMailboxMailTipsUi(
        this ExchangeOnlineMailboxMailTips? source);

    /// <summary>
    /// Converts an ExchangeOnlineMailboxMailTipsUi object to its corresponding ExchangeOnlineMailboxMailTips
    /// representation.
    /// </summary>
    /// <param name="source">The source ExchangeOnlineMailboxMailTipsUi instance to convert. Can be null.</param>
    /// <returns>An ExchangeOnlineMailboxMailTips object containing the mapped properties from the source, or null if the
    /// source is null.</returns>
    public static partial ExchangeOnlineMailboxMailTips? ToExchangeOnlineMailboxMailTips(
        this ExchangeOnlineMailboxMailTipsUi? source);

    /// <summary>
    /// Converts an ExchangeOnlineMailboxMemberOf object to its corresponding ExchangeOnlineMailboxMemberOfUi
    /// representation.
    /// </summary>
    /// <param name="source">The source ExchangeOnlineMailboxMemberOf instance to convert. Can be null.</param>
    /// <returns>An ExchangeOnlineMailboxMemberOfUi object representing the UI data for the Exchange Online mailbox member, or
    /// null if the source is null.</returns>
    public static partial ExchangeOnlineMailboxMemberOfUi? ToExchangeOnlineMailboxMemberOfUi(
        this ExchangeOnlineMailboxMemberOf? source);
    
    /// <summary>
    /// Converts an ExchangeOnlineDistributionGroupTableItem instance to its corresponding UI representation.
    /// </summary>
    /// <param name="source">The source ExchangeOnlineDistributionGroupTableItem to convert. Can be null.</param>
    /// <returns>An ExchangeOnlineDistributionGroupTableItemUi instance representing the UI counterpart of the source, or null if the
    /// source is null.</returns>
    public static partial ExchangeOnlineDistributionGroupTableItemUi? ToExchangeOnlineDistributionGroupTableItemUi(ExchangeOnlineDistributionGroupTableItem? source);

    /// <summary>
    /// Converts an ExchangeOnlineMobileDevice instance to its corresponding UI representation.
    /// </summary>
    /// <param name="source">The source ExchangeOnlineMobileDevice object to convert. Can be null.</param>
    /// <returns>An ExchangeOnlineMobileDeviceUi instance that represents the properties of the specified mobile device for display
    /// purposes, or null if the source is null.</returns>
    [MapProperty(nameof(ExchangeOnlineMobileDevice.DeviceID), nameof(ExchangeOnlineMobileDeviceUi.DeviceId))]
    [MapperIgnoreTarget(nameof(ExchangeOnlineMobileDeviceUi.PhoneNumber))]
    [MapperIgnoreTarget(nameof(ExchangeOnlineMobileDeviceUi.PhoneNumberHtml))]
    [MapperIgnoreTarget(nameof(ExchangeOnlineMobileDeviceUi.PinccodingResult))]
    [MapperIgnoreTarget(nameof(ExchangeOnlineMobileDeviceUi.DevicesAccessState))]
    [MapperIgnoreTarget(nameof(ExchangeOnlineMobileDeviceUi.DevicesAccessStateReason))]
    [MapperIgnoreTarget(nameof(ExchangeOnlineMobileDeviceUi.Blocked))]
    public static partial ExchangeOnlineMobileDeviceUi? ToExchangeOnlineMobileDeviceUi(this ExchangeOnlineMobileDevice? source);

    /// <summary>
    /// Converts an ExchangeOnlineOutOfOffice instance to an ExchangeOnlineOutOfOfficeUi DTO, mapping relevant
    /// properties for UI consumption.
    /// </summary>
    /// <param name="source">The source ExchangeOnlineOutOfOffice object to convert.</param>
    /// <returns>An ExchangeOnlineOutOfOfficeUi instance containing the mapped properties from the source.</returns>
    public static partial ExchangeOnlineOutOfOfficeUi? ToExchangeOnlineOutOfOfficeUi(this ExchangeOnlineOutOfOffice? source);

    /// <summary>
    /// Converts an <see cref="ExchangeOnlineOutOfOfficeUi"/> to an <see cref="ExchangeOnlineOutOfOffice"/>.
    /// </summary>
    /// <param name="source">The source object to convert.</param>
    /// <returns>The converted <see cref="ExchangeOnlineOutOfOffice"/>, or <see langword="null"/> if <paramref name="source"/> is <see langword="null"/>.</returns>
    [MapperIgnoreSource(nameof(ExchangeOnlineOutOfOfficeUi.IsEnabled))]
    [MapperIgnoreTarget(nameof(ExchangeOnlineOutOfOffice.IsEnabled))]
    public static partial ExchangeOnlineOutOfOffice? ToExchangeOnlineOutOfOffice(this ExchangeOnlineOutOfOfficeUi? source);
    
    /// <summary>
    /// Both enums are value types, so unlike the class mappings above there is no null path: every
    /// input value yields an enum value of the target type. Default is paired with Exchange's own
    /// UseDefaultSettings by attribute; Mapperly pairs the other members by name, the enum mapping
    /// strategy set for the mapper. Renaming, reordering or renumbering a
    /// member in either enum can therefore change the result of this line without any edit to it. A
    /// member added to one enum needs a matching member in the other, or it will not pair and
    /// Mapperly will report it.
    /// </summary>
    [MapEnumValue(UseMapiRichTextFormats.UseDefaultSettings, MapiRichTextFormat.Default)]
    public static partial MapiRichTextFormat ToMapiRichTextFormat(UseMapiRichTextFormats source);

    /// <summary>
    /// This is the reverse of ToMapiRichTextFormat, and both directions use the same pairing rule.
    /// A UI value converted to the provider form and back should come out unchanged, which holds
    /// only while each member in one enum has exactly one counterpart in the other. A duplicate
    /// name or numeric value on either side breaks that one-to-one pairing, so check both
    /// directions after changing either enum.
    /// </summary>
    [MapEnumValue(MapiRichTextFormat.Default, UseMapiRichTextFormats.UseDefaultSettings)]
    public static partial UseMapiRichTextFormats ToUseMapiRichTextFormats(MapiRichTextFormat source);
    #endregion
}
