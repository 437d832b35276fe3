using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;
using TalleRex.Core.WebPortal.Validators.Attributes.Base;
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;

/// <summary>
/// UI DTO: full Exchange Online transport rule for Transport Rules Wizard
/// </summary>
[Serializable]
public class ExchangeOnlineTransportRuleUi
{
    #region Basics

    /// <summary>
    /// Key of the rule inside the portal. Identity below is the name Exchange Online uses for it.
    /// </summary>
    public Guid Id { get; set; }
    
    /// <summary>
    /// Capped at 510 characters, twice the 255 allowed for Name, which leaves room for a prefix
    /// added in front of a GUID.
    /// </summary>
    [MaxLength(510)]
    // CS: Identity = CustomerId_<GUID:N> — empty for new rules, set by BE on save
    public string Identity { get; set; }

    /// <summary>
    /// Display name of the rule, capped at 255 characters and required to be non-empty.
    /// </summary>
    [MaxLength(255)]
    [NotEmpty]
    public string Name { get; set; }

    /// <summary>
    /// Lower bound 0. Compare it with MinPriority and MaxPriority from
    /// ExchangeTransportRuleMinMaxPriorityUi before choosing a slot for a new or imported rule.
    /// </summary>
    [Range(0, 214748647)]
    public int Priority { get; set; }

    // CS: Comments maps to Microsoft 'Notes' SyncTransportRuleSchema.Comments
    [MaxLength(1024)]
    public string Comments { get; set; }

    #endregion Basics

    #region General

    /// <summary>
    /// A bool always has a value, so these attributes only take effect through the validators that
    /// read them.
    /// </summary>
    [Required]
    [NotNullOnAdd]
    public bool Enabled { get; set; } // true = enable transport rule (CS: checkEnableTransportRule)
    /// <summary>
    /// Only the Audit mode gives SetAuditSeverity below any meaning. In other modes that value
    /// should stay null.
    /// </summary>
    public ExchangeOnlineTransportRuleMode Mode { get; set; } // CS: checkEnforceTransportRule / checkTestNewTransportRule / checkAuditTransportRule

    // CS: SetAuditSeverity — 'Set the audit severity level', only active when Mode = Audit
    // ui-node: dropdownTransportMessageAudit
    public ExchangeOnlineTransportRuleSetAuditSeverity? SetAuditSeverity { get; set; }

    // CS: ActivationDate — BE converts UserLocal to UTC before storing (ImportProcess.ConvertRuleDatesToUtc)
    public DateTime? ActivationDate { get; set; }

    // CS: ExpiryDate — BE converts UserLocal to UTC before storing
    public DateTime? ExpiryDate { get; set; }

    // CS: checkStopProcessingRules — stop processing after this rule matches
    public bool StopRuleProcessing { get; set; }

    // CS: checkDefer — defer this rule if processing encounters a problem
    public bool RuleErrorAction { get; set; }

    #endregion General

    #region Condition

    // CS: EXO SenderAddressLocation — where sender address is evaluated; null = not applicable
    public ExchangeOnlineTransportRuleSenderAddressLocation? SenderAddressLocation { get; set; }

    // CS: EXO FromScope — Whose email to apply this rule to
    public ExchangeOnlineTransportRuleFromScope? ApplyIfFromScope { get; set; }

    // CS: SenderAddressWords → ApplyIfFromAddressContainsWords
    // ui-node: strApplyIfFromAddressContainsWords
    [MaxLength(1024)]
    public string? ApplyIfFromAddressContainsWords { get; set; }

    // CS: SenderMatchesPatterns → ApplyIfFromAddressMatchesPatterns
    // ui-node: strApplyIfFromAddressMatchesPatterns
    [MaxLength(1024)]
    public string? ApplyIfFromAddressMatchesPatterns { get; set; }

    /// <summary>
    /// Null means the sender-in-recipient-list condition is not used. A non-null value selects
    /// which list the sender is checked against.
    /// </summary>
    public ExchangeOnlineTransportRuleSenderRecipientSupervisionList? ApplyIfSenderInRecipientList { get; set; }

    // CS: SenderIpRanges → ApplyIfSenderIpRanges (IP ranges, e.g. "192.168.0.1/24")
    // ui-node: strApplyIfSenderIpRanges
    [MaxLength(1024)]
    public string? ApplyIfSenderIpRanges { get; set; }

    // CS: SenderDomainIs → ApplyIfSenderDomainIs
    // ui-node: strApplyIfSenderDomainIs
    [MaxLength(1024)]
    public string? ApplyIfSenderDomainIs { get; set; }

    // CS: RecipientScope — Whose email to apply this rule to
    public ExchangeOnlineTransportRuleSentToScope? ApplyIfSentToScope { get; set; }

    // CS: RecipientAddressWords → ApplyIfRecipientAddressContainsWords
    // ui-node: strApplyIfRecipientAddressContainsWords
    [MaxLength(1024)]
    public string? ApplyIfRecipientAddressContainsWords { get; set; }

    // CS: RecipientAddressMatchesPatterns → ApplyIfRecipientAddressMatchesPatterns
    // ui-node: strApplyIfRecipientAddressMatchesPatterns
    [MaxLength(1024)]
    public string? ApplyIfRecipientAddressMatchesPatterns { get; set; }

    // CS: ExceptInTopologyState → ApplyIfRecipientInSenderList
    // ui-node: dropdownInternalStatusTopologyStateExceptAnyOfThoseMembers
    public ExchangeOnlineTransportRuleSenderRecipientSupervisionList? ApplyIfRecipientInSenderList { get; set; }

    // CS: RecipientDomainIs → ApplyIfRecipientDomainIs
    // ui-node: strApplyIfRecipientDomainIs
    [MaxLength(1024)]
    public string? ApplyIfRecipientDomainIs { get; set; }

    // Words / patterns in the subject
    public string? ApplyIfSubjectContainsWords { get; set; }
    /// <summary>
    /// Unlike most text conditions, this field and the subject-words field have no MaxLength, so
    /// their length is not checked here.
    /// </summary>
    public string? ApplyIfSubjectMatchesPatterns { get; set; }

    // Words / patterns in the subject or body
    public string? ApplyIfSubjectOrBodyContainsWords { get; set; }
    /// <summary>
    /// Has no MaxLength, like the other subject-or-body text conditions.
    /// </summary>
    public string? ApplyIfSubjectOrBodyMatchesPatterns { get; set; }

    // Attachment content and properties
    public string? ApplyIfAttachmentContainsWords { get; set; }
    /// <summary>
    /// The attachment text conditions in this group have no MaxLength. The bool flags in the group
    /// turn their condition on only when true.
    /// </summary>
    public string? ApplyIfAttachmentMatchesPatterns { get; set; }
    /// <summary>
    /// False means the condition is not set. False never means "attachment is supported".
    /// </summary>
    public bool ApplyIfAttachmentIsUnsupported { get; set; }
    /// <summary>
    /// Patterns are matched against the attachment file name, not its content.
    /// </summary>
    public string? ApplyIfAttachmentNameMatchesPatterns { get; set; }
    /// <summary>
    /// Words are matched against the file extension, kept in the same delimited string form as the
    /// other word lists.
    /// </summary>
    public string? ApplyIfAttachmentExtensionMatchesWords { get; set; }
    /// <summary>
    /// Nullable, and null means no size condition. Unlike ApplyIfMessageSizeOver it has no Range,
    /// so zero or negative values are not rejected here.
    /// </summary>
    public long? ApplyIfAttachmentSizeOver { get; set; }
    /// <summary>
    /// True only adds the condition. False leaves it out and does not mean the opposite.
    /// </summary>
    public bool ApplyIfAttachmentProcessingLimitExceeded { get; set; }
    /// <summary>
    /// True adds the executable-content condition. False leaves it out.
    /// </summary>
    public bool ApplyIfAttachmentHasExecutableContent { get; set; }
    /// <summary>
    /// True adds the password-protected condition. False leaves it out.
    /// </summary>
    public bool ApplyIfAttachmentIsPasswordProtected { get; set; }

    // CS: ApplyIfAttachmentPropertyContainsWords → ApplyIfAttachmentHeaderNameMatchesWords + ApplyIfAttachmentContainsWords
    // ui-node: txtApplyIfAttachmentPropertyContainsWords1 → KeyValuePair1 → Name="HeaderName", Value="HeaderValue"
    public ExchangeOnlineTransportRulePropertyParameterUi[] ApplyIfAttachmentPropertyContainsWords { get; set; } = [];

    // CS: AllOfRecipientList / MsgAndPeopleToAny → AnyOfRecipientAddressContainsWords
    // ui-node: ApplyIfAnd* containsWords — rule applies to all recipients in address fields
    public string? ApplyIfAnyOfRecipientAddressContainsWords { get; set; }

    // CS: AllOfRecipientList / MsgAndPeopleToAny patterns → AnyOfRecipientAddressMatchesPatterns
    // ui-node: ApplyIfAnd* matchesPatterns — rule applies to all recipients in address fields
    public string? ApplyIfAnyOfRecipientAddressMatchesPatterns { get; set; }

    // CS: PredicateType.MessageOver/MessageExceed — bytes; max value enforced by DTO validation
    [Range(1, 37748736)]
    public long? ApplyIfMessageSizeOver { get; set; }

    // CS: ICSCharsetBoundParameterized / CharsetWordsInclude → ApplyIfContentCharacterSetContainsWords
    // ui-node: textBoxChracterSetContents
    [MaxLength(1024)]
    public string? ApplyIfContentCharacterSetContainsWords { get; set; }

    /// <summary>
    /// Null leaves the sender-management condition out. It pairs with
    /// ApplyIfManagerForEvaluatedUser and ApplyIfManagerAddresses.
    /// </summary>
    public ExchangeOnlineTransportRuleSenderManagementRelationship? ApplyIfSenderManagementRelationship { get; set; }

    // CS: AnySender2 / ManagerForEvaluatedUser — whose manager to evaluate
    // ui-node: dropdownAnyRecipientIsAManager
    public ExchangeOnlineTransportRuleManagerForEvaluatedUser? ApplyIfManagerForEvaluatedUser { get; set; }

    // CS: AttributeType parameter 1 — AD attribute to compare when applying rule
    // ui-node: dropdownAttributeType1
    public ExchangeOnlineTransportRuleAdComparisonAttribute? ApplyIfADComparisonAttribute { get; set; }

    // CS: AttributeType parameter 2 — comparison operator between attribute type and comparison value
    // ui-node: dropdownAttributeOperator2
    public ExchangeOnlineTransportRuleAdComparisonOperator? ApplyIfADComparisonOperator { get; set; }

    /// <summary>
    /// Null leaves the message-type condition out.
    /// </summary>
    public ExchangeOnlineTransportRuleMessageTypeMatches? ApplyIfMessageTypeMatches { get; set; }

    /// <summary>
    /// Free-text classification with no MaxLength, unlike ActionApplyClassification, which is
    /// capped at 256.
    /// </summary>
    public string? ApplyIfHasClassification { get; set; }

    /// <summary>
    /// Its exception counterpart is ExceptIfHasNoClassification. Setting this together with
    /// ApplyIfHasClassification gives conditions that contradict each other, and this type does not
    /// stop that.
    /// </summary>
    public bool ApplyIfHasNoClassification { get; set; }

    /// <summary>
    /// Uses the same enum as ActionSetSCL, so any change to the enum affects both the condition and
    /// the action.
    /// </summary>
    public ExchangeOnlineTransportSclOver? ApplyIfSCLOver { get; set; }

    #endregion Condition

    #region Actions

    // CS: BccRecipients → BlindCopyTo
    // ui-node: dataGridBCC
    public EOAccount[] ActionBlindCopyTo { get; set; } = [];

    // CS: CcRecipients → AddToRecipients
    // ui-node: dataGridCC
    public EOAccount[] ActionAddToRecipients { get; set; } = [];

    // EXO-specific: CopyTo — send copy to recipient without adding to To/CC header
    public EOAccount[] ActionCopyTo { get; set; } = [];

    // CS: HeaderName → RemoveHeader
    // ui-node: strHeaderName — single value; CS accepts only 1
    [MaxLength(128)]
    public string? ActionRemoveHeader { get; set; }

    // CS: SetHeaderField → SetHeaderName
    // ui-node: strSetHeaderFieldValue
    [MaxLength(128)]
    public string? ActionSetHeaderName { get; set; }

    // CS: SetHeaderValue → SetHeaderValue
    // ui-node: strSetHeaderFieldValue
    [MaxLength(1024)]
    public string? ActionSetHeaderValue { get; set; }

    // CS: ApplyClassification → ApplyClassification
    // ui-node: dropdownApplyClassification
    [MaxLength(256)]
    public string? ActionApplyClassification { get; set; }

    // CS: SCLVal as Any1 string → SetSCL
    // ui-node: dropdownSetSpamConfidenceLevel
    public ExchangeOnlineTransportSclOver? ActionSetSCL { get; set; }

    // CS: RightsProtectMessageTemplateIdString → ApplyRightsProtectionTemplate
    // ui-node: txtApplyRightsProtectionTemplate
    [MaxLength(256)]
    public string? ActionApplyRightsProtectionTemplate { get; set; }

    // CS: RightsProtectMessageTemplateCustomizationString → ApplyRightsProtectionCustomizationTemplate
    // ui-node: txtApplyRightsProtectionCustomizationTemplate
    [MaxLength(256)]
    public string? ActionApplyRightsProtectionCustomizationTemplate { get; set; }

    // EXO-specific: RouteMessageOutboundRequireTls — require TLS for outbound routing
    public bool ActionRouteMessageOutboundRequireTls { get; set; }

    // EXO-specific: ActionApply = Encrypt — apply OME to encrypt message
    public bool ActionApplyOME { get; set; }

    // EXO-specific: ActionApply = Remove — remove encryption from email
    public bool ActionRemoveOME { get; set; }

    // EXO-specific: ActionApply = RemoveOMEv2 — remove OMEv2 encryption from email
    public bool ActionRemoveOMEv2 { get; set; }

    // CS: AppendSubject → PrependSubjectPrefix (lowest/highest priority per direction)
    // ui-node: txtPrefix
    [MaxLength(256)]
    public string? ActionPrependSubjectPrefix { get; set; }

    // EXO-specific: HtmlDisclaimerLocation — Prepend(before) or Append(below)
    public ExchangeOnlineTransportRuleDisclaimerLocation? ActionHtmlDisclaimerLocation { get; set; }

    // EXO-specific: HtmlDisclaimerFallbackAction — Wrap / Ignore / Reject
    public ExchangeOnlineTransportRuleDisclaimerFallbackAction? ActionHtmlDisclaimerFallbackAction { get; set; }

    // EXO-specific: HtmlDisclaimerText — HTML content for email disclaimer
    [MaxLength(1024)]
    public string? ActionHtmlDisclaimerText { get; set; }

    // CS: DSNGenerateTo + DSNText1/2/3 → IncidentReport group
    // BE groups these and outputs: IncidentReportOriginalMail, IncidentReportContent, GenerateIncidentReport
    // ui-node: dataGridIncidentReport + txtIncidentReportContent1/2/3
    public EOAccount ActionGenerateIncidentReport { get; set; }
    /// <summary>
    /// Has no initializer, unlike the arrays in this class. It stays null when the JSON leaves it
    /// out, so callers must check for null. It holds the incident report content lines that go with
    /// ActionGenerateIncidentReport.
    /// </summary>
    public List<string> ActionIncidentReportContent { get; set; }

    // CS: GenerateNoticeTo + GenerateNoticeText → GenerateNotification
    // ui-node: strGenerateNotificationMailcontent
    [MaxLength(256)]
    public string? ActionGenerateNotification { get; set; }

    #endregion Actions

    #region Exceptions

    /// <summary>
    /// Empty array means no sender exception. Elements are accounts, not address strings.
    /// </summary>
    public EOAccount[] ExceptIfFrom { get; set; } = [];

    /// <summary>
    /// Empty array means no group exception. It is matched on group membership, not on the group
    /// address itself.
    /// </summary>
    public EOAccount[] ExceptIfFromMemberOf { get; set; } = [];

    // EXO-specific: ExceptIf version of FromScope
    public ExchangeOnlineTransportRuleFromScope? ExceptIfFromScope { get; set; }

    // CS: SenderAddressWords → ExceptIfFromAddressContainsWords
    // ui-node: strApplyIfFromAddressContainsWords (same as Condition tab)
    [MaxLength(1024)]
    public string? ExceptIfFromAddressContainsWords { get; set; }

    // CS: SenderMatchesPatterns → ExceptIfFromAddressMatchesPatterns
    // ui-node: strApplyIfFromAddressMatchesPatterns (same as Condition tab)
    [MaxLength(1024)]
    public string? ExceptIfFromAddressMatchesPatterns { get; set; }

    // CS: TopologyState → ExceptIfSenderInRecipientList
    public ExchangeOnlineTransportRuleSenderRecipientSupervisionList? ExceptIfSenderInRecipientList { get; set; }

    // CS: SenderIpRanges → ExceptIfSenderIpRanges
    // ui-node: IPRangesContains (1–4 text fields joined by comma)
    [MaxLength(1024)]
    public string? ExceptIfSenderIpRanges { get; set; }

    // CS: SenderDomainIs → ExceptIfSenderDomainIs
    // ui-node: strApplyIfSenderDomainIs (same as Condition tab)
    [MaxLength(1024)]
    public string? ExceptIfSenderDomainIs { get; set; }

    // CS: ExceptIfSenderADAttributeContainsWords — AD attribute Name+Value pairs, Value = word(s) to match
    public ExchangeOnlineTransportRulePropertyParameterUi[] ExceptIfSenderADAttributeContainsWords { get; set; } = [];

    // CS: ExceptIfSenderADAttributeMatchesPatterns — AD attribute Name+Value pairs, Value = regex pattern(s)
    public ExchangeOnlineTransportRulePropertyParameterUi[] ExceptIfSenderADAttributeMatchesPatterns { get; set; } = [];

    /// <summary>
    /// Empty array means no recipient exception.
    /// </summary>
    public EOAccount[] ExceptIfSentTo { get; set; } = [];

    /// <summary>
    /// Empty array means no recipient group-membership exception.
    /// </summary>
    public EOAccount[] ExceptIfSentToMemberOf { get; set; } = [];

    // EXO-specific: ExceptIf version of SentToScope
    public ExchangeOnlineTransportRuleSentToScope? ExceptIfSentToScope { get; set; }

    // CS: RecipientAddressWords → ExceptIfRecipientAddressContainsWords
    // ui-node: strApplyIfRecipientAddressContainsWords (same as Condition tab)
    [MaxLength(1024)]
    public string? ExceptIfRecipientAddressContainsWords { get; set; }

    // CS: RecipientAddressMatchesPatterns → ExceptIfRecipientAddressMatchesPatterns
    // ui-node: strApplyIfRecipientAddressMatchesPatterns (same as Condition tab)
    [MaxLength(1024)]
    public string? ExceptIfRecipientAddressMatchesPatterns { get; set; }

    // CS: ExceptInTopologyState → ExceptIfRecipientInSenderList
    public ExchangeOnlineTransportRuleSenderRecipientSupervisionList? ExceptIfRecipientInSenderList { get; set; }

    // CS: RecipientDomainIs → ExceptIfRecipientDomainIs
    // ui-node: strApplyIfRecipientDomainIs (same as Condition tab)
    [MaxLength(1024)]
    public string? ExceptIfRecipientDomainIs { get; set; }

    // Words / patterns in the subject (except)
    public string? ExceptIfSubjectContainsWords { get; set; }
    /// <summary>
    /// Has no MaxLength, like its Apply counterpart ApplyIfSubjectMatchesPatterns.
    /// </summary>
    public string? ExceptIfSubjectMatchesPatterns { get; set; }

    // Words / patterns in the subject or body (except)
    public string? ExceptIfSubjectOrBodyContainsWords { get; set; }
    /// <summary>
    /// Has no MaxLength, like ApplyIfSubjectOrBodyMatchesPatterns.
    /// </summary>
    public string? ExceptIfSubjectOrBodyMatchesPatterns { get; set; }

    // Attachment content and properties (except)
    public string? ExceptIfAttachmentContainsWords { get; set; }
    /// <summary>
    /// The exception attachment fields mirror the Apply attachment group one for one, with the same
    /// null and false meaning "not set".
    /// </summary>
    public string? ExceptIfAttachmentMatchesPatterns { get; set; }
    /// <summary>
    /// True adds the exception. False leaves it out.
    /// </summary>
    public bool ExceptIfAttachmentIsUnsupported { get; set; }
    /// <summary>
    /// Patterns apply to the attachment file name.
    /// </summary>
    public string? ExceptIfAttachmentNameMatchesPatterns { get; set; }
    /// <summary>
    /// Words apply to the file extension.
    /// </summary>
    public string? ExceptIfAttachmentExtensionMatchesWords { get; set; }
    /// <summary>
    /// No Range here either, unlike ExceptIfMessageSizeOver. Null means not set.
    /// </summary>
    public long? ExceptIfAttachmentSizeOver { get; set; }
    /// <summary>
    /// True adds the exception. False leaves it out.
    /// </summary>
    public bool ExceptIfAttachmentProcessingLimitExceeded { get; set; }
    /// <summary>
    /// True adds the exception. False leaves it out.
    /// </summary>
    public bool ExceptIfAttachmentHasExecutableContent { get; set; }
    /// <summary>
    /// True adds the exception. False leaves it out.
    /// </summary>
    public bool ExceptIfAttachmentIsPasswordProtected { get; set; }

    // CS: ExceptIfRecipientADAttributeContainsWords — AD attribute Name+Value pairs, Value = word(s) to match
    public ExchangeOnlineTransportRulePropertyParameterUi[] ExceptIfRecipientADAttributeContainsWords { get; set; } = [];

    // CS: ExceptIfRecipientADAttributeMatchesPatterns — AD attribute Name+Value pairs, Value = regex pattern(s)
    public ExchangeOnlineTransportRulePropertyParameterUi[] ExceptIfRecipientADAttributeMatchesPatterns { get; set; } = [];

    // CS: ExceptIfAttachmentPropertyContainsWords → ExceptIfAttachmentHeaderContainsWords + ExceptIfAttachmentContainsWords
    // ui-node: txtApplyIfAttachmentPropertyContainsWords1 → KeyValuePair1 → Name="HeaderName", Value="HeaderValue"
    public ExchangeOnlineTransportRulePropertyParameterUi[] ExceptIfAttachmentPropertyContainsWords { get; set; } = [];

    // CS: NotAllOfRecipientList → NotAnyOfRecipientAddressContainsWords
    // ui-node: Except: ApplyIfAnd* containsWords — rule skips messages where any recipient matches
    public string? ExceptIfAnyOfRecipientAddressContainsWords { get; set; }

    // CS: NotAllOfRecipientList → NotAnyOfRecipientAddressMatchesPatterns
    // ui-node: Except: ApplyIfAnd* matchesPatterns — rule skips messages where any recipient matches patterns
    public string? ExceptIfAnyOfRecipientAddressMatchesPatterns { get; set; }

    // CS: NotAllOfRecipientList / MsgAndPeopleToAny text → AnyOfToHeader
    // ui-node: dataGridExceptIfToHeaderLocal — rule skips messages where sender is on this To list recipients
    public EOAccount[] ExceptIfAnyOfToHeader { get; set; } = [];

    // CS: NotAllOfRecipientList → ExceptIfAnyOfToHeaderMemberOf
    // ui-node: Except: memberOf in recipients toHeader — EXO-specific; CS MemberOf row targets From only, not To
    public EOAccount[] ExceptIfAnyOfToHeaderMemberOf { get; set; } = [];

    // CS: NotAllOfRecipientList / MsgAndPeopleToAny (Cc portion) → AnyOfCcHeader
    // ui-node: Except: dataGridExceptIfCCHeaderLocal — rule skips messages where sender is on this Cc list recipients
    public EOAccount[] ExceptIfAnyOfCcHeader { get; set; } = [];

    // CS: NotAllOfRecipientList → ExceptIfAnyOfCcHeaderMemberOf
    // ui-node: Except: memberOf in recipients ccHeader — EXO-specific; CS MemberOf row targets From only, not CC
    public EOAccount[] ExceptIfAnyOfCcHeaderMemberOf { get; set; } = [];

    // CS: NotAllOfRecipientList / MsgAndPeopleToAny combined → AnyOfToCcHeader
    // ui-node: Except: dataGridExceptIfAnyOfToCCLocal — rule skips messages where sender is on this To+Cc list recipients
    public EOAccount[] ExceptIfAnyOfToCcHeader { get; set; } = [];

    // CS: NotAllOfRecipientList → ExceptIfAnyOfToCcHeaderMemberOf
    // ui-node: Except: memberOf in recipients toCcHeader — EXO-specific; CS MemberOf row targets From only, not To/CC combined
    public EOAccount[] ExceptIfAnyOfToCcHeaderMemberOf { get; set; } = [];

    /// <summary>
    /// Sender-side group of the between-groups exception. It is meant to be used together with
    /// ExceptIfBetweenMemberOf2.
    /// </summary>
    public EOAccount[] ExceptIfBetweenMemberOf1 { get; set; } = [];       // CS: SenderMemberOfGroup4 → ExceptIfBetweenMemberOf1
    /// <summary>
    /// Recipient-side group of the between-groups exception. Filling only one of the pair leaves
    /// the condition half-specified.
    /// </summary>
    public EOAccount[] ExceptIfBetweenMemberOf2 { get; set; } = [];       // CS: RecipientMemberOfGroup4 → ExceptIfBetweenMemberOf2

    // CS: PredicateType.MessageOver/MessageExceed — bytes; max value enforced by DTO validation
    [Range(1, 37748736)]
    public long? ExceptIfMessageSizeOver { get; set; }

    // CS: ICSCharsetBoundParameterized / CharsetWordsInclude → ExceptIfContentCharacterSetContainsWords
    // EXO GUI: separate field; CS: Except section always shows this input (not checkbox-conditional)
    [MaxLength(1024)]
    public string? ExceptIfContentCharacterSetContainsWords { get; set; }

    /// <summary>
    /// Each row holds one sensitive-information type with optional count and confidence bounds. An
    /// empty array means the exception is not used.
    /// </summary>
    public ExchangeOnlineTransportSensitiveInfoParameterUi[] ExceptIfMessageContainsDataClassifications { get; set; } = [];    // CS: PredicateType.ExceptIfLabeled → dataGridLabeled
    /// <summary>
    /// Empty array means no manager-address exception. It pairs with
    /// ExceptIfSenderManagementRelationship and ExceptIfManagerForEvaluatedUser.
    /// </summary>
    public EOAccount[] ExceptIfManagerAddresses { get; set; } = [];   // CS: NotSenderManagerInChain → ExceptIfManagerAddresses

    // CS: AnySender/SenderManagementRelationship == 'Managers' — who is sender's manager
    // ui-node: dropdownManagementRelationship
    public ExchangeOnlineTransportRuleSenderManagementRelationship? ExceptIfSenderManagementRelationship { get; set; }

    // CS: EXO ManagerForEvaluatedUser → ExceptIfManagerForEvaluatedUser
    public ExchangeOnlineTransportRuleManagerForEvaluatedUser? ExceptIfManagerForEvaluatedUser { get; set; }

    // CS: AnyRecipient except parameter 1 — AD attribute to compare when applying rule
    // ui-node: dropdownAnyRecipientAttributeType1
    public ExchangeOnlineTransportRuleAdComparisonAttribute? ExceptIfADComparisonAttribute { get; set; }

    // CS: AnyRecipient except parameter 2 — operator between attribute type and comparison value
    // ui-node: dropdownAnyRecipientAttributeOperator2
    public ExchangeOnlineTransportRuleAdComparisonOperator? ExceptIfADComparisonOperator { get; set; }

    /// <summary>
    /// Null leaves the message-type exception out. It shares the enum with
    /// ApplyIfMessageTypeMatches.
    /// </summary>
    public ExchangeOnlineTransportRuleMessageTypeMatches? ExceptIfMessageTypeMatches { get; set; }

    /// <summary>
    /// Has no MaxLength, like ApplyIfHasClassification.
    /// </summary>
    public string? ExceptIfHasClassification { get; set; }

    /// <summary>
    /// True adds the "no classification" exception. False leaves it out.
    /// </summary>
    public bool ExceptIfHasNoClassification { get; set; }

    // CS: PredicateType.ExceptSpamConfidenceLevel → dropdownSpamConfidenceLevel
    // ui-node: ApplyPredicate — rule applies only if SCL is under selected level, or over selected level when "Over" is selected
    public ExchangeOnlineTransportSclOver? ExceptIfSCLOver { get; set; }

    /// <summary>
    /// This is an Apply condition even though it sits in the Exceptions region. Null means
    /// importance is not checked.
    /// </summary>
    public ExchangeOnlineTransportRuleWithImportance? ApplyIfWithImportance { get; set; }

    // CS: PredicateType.ExceptWithImportance → ExceptIfWithImportance
    // ui-node: ApplyPredicate — rule applies only if To:/Cc: has importance High/Low/Normal/Any
    public ExchangeOnlineTransportRuleWithImportance? ExceptIfWithImportance { get; set; }

    // CS: PredicateType.HeaderContainsMessageHeader → HeaderContainsMessageHeader
    // ui-node: txtHeaderWordsSpecificMessageContains
    [MaxLength(256)]
    public string? ApplyIfHeaderContainsMessageHeader { get; set; }                    // Header name to check

    // CS: PredicateType.HeaderContains → HeaderContains
    // ui-node: txtHeaderWordsSpecificContains
    [MaxLength(1024)]
    public string? ApplyIfHeaderContainsWords { get; set; }                             // Words in header value

    // CS: PredicateType.ExceptIfHeaderContainsMessageHeader → ExceptIfHeaderContainsMessageHeader
    // ui-node: txtExceptHeaderWordsSpecificMessageContains
    [MaxLength(256)]
    public string? ExceptIfHeaderContainsMessageHeader { get; set; }                   // Header name to check (except)

    // CS: PredicateType.ExceptIfHeaderContains → ExceptIfHeaderContains
    // ui-node: txtExceptHeaderWordsSpecificContains
    [MaxLength(1024)]
    public string? ExceptIfHeaderContainsWords { get; set; }                            // Words in header value (except)

    // CS: PredicateType.HeaderMatches → HeaderMatches
    // ui-node: txtHeaderPatternsSpecificMessageMatches
    [MaxLength(256)]
    public string? ApplyIfHeaderMatchesMessageHeader { get; set; }                     // Header name to check

    // CS: PredicateType.HeaderMatchesPatterns → HeaderMatchesPatterns
    // ui-node: txtApplyIfHeaderMatchesPatterns
    [MaxLength(1024)]
    public string? ApplyIfHeaderMatchesPatterns { get; set; }                           // Regex patterns for header value

    // CS: PredicateType.ExceptIfHeaderMatches → ExceptIfHeaderMatches
    // ui-node: txtExceptPatternsSpecificMessageMatches
    [MaxLength(256)]
    public string? ExceptIfHeaderMatchesMessageHeader { get; set; }                    // Header name to check (except)

    // CS: PredicateType.ExceptIfHeaderMatchesPatterns → ExceptIfHeaderMatchesPatterns
    // ui-node: txtApplyIfHeaderMatchesPatterns
    [MaxLength(1024)]
    public string? ExceptIfHeaderMatchesPatterns { get; set; }                          // Regex patterns for header value (except)

    /// <summary>
    /// Empty array means no sender condition. It sits in the Exceptions region but belongs with the
    /// Apply conditions.
    /// </summary>
    public EOAccount[] ApplyIfFrom { get; set; } = [];

    // CS: FromMemberOfGroup → ApplyIfFromMemberOf
    // ui-node: dataGridSenderMemberOf
    public EOAccount[] ApplyIfFromMemberOf { get; set; } = [];

    // CS: FromRecipientLookupSenderMemberOf → ApplyIfSenderADAttributeContainsWords — multiple User fields on one AD attribute
    // ui-node: dataGridSenderADAttributeContainsUserPropertiess — specific User-typed fields (Manager, Assistant, etc.) with word matching
    // CS: same ADTransportTransportRuleParameter with same ADAttribute, multiple rows of WordsText
    public ExchangeOnlineTransportRulePropertyParameterUi[] ApplyIfSenderADAttributeContainsWords { get; set; } = [];

    // CS: FromRecipientLookupSenderMemberOf → ApplyIfSenderADAttributeMatchesPatterns — multiple User fields on one AD attribute
    // ui-node: dataGridSenderADAttributeMatchesPatternUserPropertiess — specific User-typed fields (Manager, Assistant, etc.) with regex matching
    // CS: same ADTransportTransportRuleParameter with same ADAttribute, multiple rows of PatternsText
    public ExchangeOnlineTransportRulePropertyParameterUi[] ApplyIfSenderADAttributeMatchesPatterns { get; set; } = [];

    /// <summary>
    /// Empty array means no recipient condition. It is an Apply condition even though it sits in
    /// the Exceptions region.
    /// </summary>
    public EOAccount[] ApplyIfSentTo { get; set; } = [];

    // CS: SentToMemberOfGroup → ApplyIfSentToMemberOf
    // ui-node: dataGridRecipientMemberOf
    public EOAccount[] ApplyIfSentToMemberOf { get; set; } = [];

    // CS: SentToRecipientLookupRecipientMemberOf → ApplyIfRecipientADAttributeContainsWords — multiple User fields on one AD attribute
    // ui-node: dataGridRecipientADAttributeContainsUserPropertiess — specific User-typed fields with word matching
    // CS: same ADTransportTransportRuleParameter with same ADAttribute, multiple rows of WordsText
    public ExchangeOnlineTransportRulePropertyParameterUi[] ApplyIfRecipientADAttributeContainsWords { get; set; } = [];

    // CS: SentToRecipientLookupRecipientMemberOf → ApplyIfRecipientADAttributeMatchesPatterns — multiple User fields on one AD attribute
    // ui-node: dataGridRecipientADAttributeMatchesPatternUserPropertiess — specific User-typed fields with regex matching
    // CS: same ADTransportTransportRuleParameter with same ADAttribute, multiple rows of PatternsText
    public ExchangeOnlineTransportRulePropertyParameterUi[] ApplyIfRecipientADAttributeMatchesPatterns { get; set; } = [];

    // CS: AllOfRecipientHeaderToLookupMemberOf parameter 1 → ApplyIfAnyOfToHeader
    // ui-node: dataGridAndToHeaderLocal — match any (OR) recipient in To: header
    public EOAccount[] ApplyIfAnyOfToHeader { get; set; } = [];

    // CS: AllOfRecipientHeaderToLookupMemberOf → ApplyIfAnyOfToHeaderMemberOf
    // ui-node: And: ApplyIfAnd* dataGridApplyIfAndToHeaderMemberOfLocal — match any (OR) recipient in To: header member of
    public EOAccount[] ApplyIfAnyOfToHeaderMemberOf { get; set; } = [];

    // CS: AllOfRecipientHeaderToLookupMemberOf parameter 2 / MsgAndPeopleToAny (Cc portion) → ApplyIfAnyOfCcHeader
    // ui-node: dataGridAndCCHeaderLocal — match any (OR) recipient in Cc: header
    public EOAccount[] ApplyIfAnyOfCcHeader { get; set; } = [];

    // CS: AllOfRecipientHeaderToLookupMemberOf → ApplyIfAnyOfCcHeaderMemberOf
    // ui-node: And: ApplyIfAnd* dataGridApplyIfAndCCHeaderMemberOfLocal — match any (OR) recipient in Cc: header member of
    public EOAccount[] ApplyIfAnyOfCcHeaderMemberOf { get; set; } = [];

    // CS: AllOfRecipientHeaderToLookupMemberOf and MsgAndPeopleToAny (Cc portion) → ApplyIfAnyOfToCcHeader
    // ui-node: dataGridAndToCCLocal — match any (OR) recipient in To or Cc header
    public EOAccount[] ApplyIfAnyOfToCcHeader { get; set; } = [];

    // CS: AllOfRecipientHeaderToLookupMemberOf and MsgAndPeopleToAny → ApplyIfAnyOfToCcHeaderMemberOf
    // ui-node: And: ApplyIfAnd* dataGridApplyIfAndToCCHeaderMemberOfLocal — match any (OR) recipient in To or Cc header member of
    public EOAccount[] ApplyIfAnyOfToCcHeaderMemberOf { get; set; } = [];

    // CS: SenderMemberOfGroup4 → ApplyIfBetweenMemberOf1
    // ui-node: except_dataGridSenderMemberOf → BetweenMemberOf; gridSenderMemberOfGroup scope flag
    public EOAccount[] ApplyIfBetweenMemberOf1 { get; set; } = [];

    // CS: RecipientMemberOfGroup4 → ApplyIfBetweenMemberOf2
    // ui-node: except_dataGridRecipientMemberOf → BetweenMemberOf2; gridRecipientFromSender/gridRecipientAddressScope flag
    public EOAccount[] ApplyIfBetweenMemberOf2 { get; set; } = [];

    // CS: UserAdapter.GetManager(searchEntry, 1) → Manager Addresses (fallback chain)
    // ui-node: txtApplyIfManagerAddresses
    // CS: Uses manager from supervision UI when TransportRuleToUi called (ui param present)
    public EOAccount[] ApplyIfManagerAddresses { get; set; } = [];

    // EXO-specific: ActionModerateMessageByManager — forward to direct manager for approval
    // CS: FilterActionFactory.GetRedirectToManager / 'RedirectMessageToManager' expression
    public bool ActionModerateMessageByManager { get; set; }

    // CS: FilterActionFactory.GetModerateMessageByUser / 'ModerateMessageByUser' expression
    // ui-node: dataGridActionModerateMessageByUser
    public EOAccount[] ActionModerateMessageByUser { get; set; } = [];

    // EXO-specific: ActionQuarantine (FilterActionFactory expression: 'Quarantine')
    public bool ActionQuarantine { get; set; }

    // CS: FilterActionFactory.GetRedirectTo / 'RedirectMessageTo' expression
    // ui-node: dataGridActionRedirectMessageTo
    public EOAccount[] ActionRedirectMessageTo { get; set; } = [];

    // EXO-specific: ActionRouteMessageOutboundConnector (FilterActionFactory expression: 'RouteMessageOutboundConnector')
    [MaxLength(256)]
    public string? ActionRouteMessageOutboundConnector { get; set; }

    // EXO-specific: ActionRejectMessageReasonText (null = not set)
    [MaxLength(256)]
    public string? ActionRejectMessageReasonText { get; set; }

    // CS: RejectMessageEnhancedStatusCode column — EXO-specific rejection status code; validated against EXO EnhancedStatus regex on every save
    [MaxLength(256)]
    public string? ActionRejectMessageEnhancedStatusCode { get; set; }

    // EXO-specific: ActionDeleteMessage (FilterActionFactory expression: 'DeleteMessage')
    public bool ActionDeleteMessage { get; set; }

    // EXO-specific: ActionAddManagerAsRecipientType (FilterActionFactory expression: 'AddManagerAsRecipient')
    public ExchangeOnlineTransportRuleAddManagerAsRecipientType? ActionAddManagerAsRecipientType { get; set; }

    #endregion Exceptions
}
