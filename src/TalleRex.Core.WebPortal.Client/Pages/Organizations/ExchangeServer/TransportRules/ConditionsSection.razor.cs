/*
 * Edits the conditions part of an Exchange transport rule held in Rule, as a Blazor component
 * built in code. OnInitialized copies the rule's account arrays, size limits and SCL level into
 * local working fields, and the Get*Conditions overrides inspect Rule to find which conditions
 * already carry a value, so InitializeConditions can preselect them. BuildRenderTree then draws an
 * "add condition" dropdown and one container per shown condition; some editors bind straight to
 * Rule properties, others to the local fields. A container's delete button clears its value and
 * hides it. PopulateModel must run before the rule is saved, since only it copies the local fields
 * and captured attribute editors back into Rule.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.TransportRules
{
    /// <summary>
    /// The base class supplies Rule, OrgItemId, the account option sets, IsShown/Show/Hide and
    /// GetConditions; this class fills in which Rule properties belong to which condition and how
    /// each one is edited.
    /// </summary>
    public class ConditionsSection : ConditionsBaseSection
    {
        /// <summary>
        /// Conditions found on the loaded rule. It is a set, so a condition reported by two
        /// detection methods still appears once; InitializeConditions replaces the whole set.
        /// </summary>
        public override HashSet<TransportRulesConditions> SelectedConditions { get; set; } = new HashSet<TransportRulesConditions>();

        /// <summary>
        /// Working copy of the rule's SCL threshold, typed as the SclLevels enum for the dropdown.
        /// Rule stores it as an int?, so it is cast on load and cast back in PopulateModel; edits
        /// reach Rule only there.
        /// </summary>
        private SclLevels? _applyIfSCLOver;
        /// <summary>
        /// Live editor instances captured by AddComponentReferenceCapture while their containers
        /// render. Each stays null until its condition has been shown once, and PopulateModel reads
        /// from it only while the condition is still shown.
        /// </summary>
        private AttributesEditor<AttachmentProperties> _attachmentProperties;
        private AttributesEditor<ExchangeTransportRuleADComparisonAttributeEnumUi> _recipientPropertiesContainWords;
        private AttributesEditor<ExchangeTransportRuleADComparisonAttributeEnumUi> _recipientPropertiesMatchPatterns;
        private AttributesEditor<ExchangeTransportRuleADComparisonAttributeEnumUi> _senderPropertiesContainWords;
        private AttributesEditor<ExchangeTransportRuleADComparisonAttributeEnumUi> _senderPropertiesMatchPatterns;
        /// <summary>
        /// True when the rule had no detected condition at start-up, which makes the "apply to all"
        /// checkbox render; ConditionExists treats it as a condition.
        /// </summary>
        private bool _applyAll;
        /// <summary>
        /// Attachment and message size limits as edited, converted by TransportRulesHelper.ToKb on
        /// load and ToBytes in PopulateModel, so the number inputs work in kilobytes while Rule
        /// keeps its own unit.
        /// </summary>
        private long? _attachmentSize;
        private long? _messageSize;

        /// <summary>
        /// Editable list copies of the rule's recipient and sender account arrays. The AccountsList
        /// editors bind to these lists, and a delete resets a list to empty; Rule's arrays change
        /// only when PopulateModel converts the lists back.
        /// </summary>
        private List<ExchangeAccountUi> _anyOfCcHeader = new List<ExchangeAccountUi>();
        private List<ExchangeAccountUi> _anyOfCcHeaderMemberOf = new List<ExchangeAccountUi>();
        private List<ExchangeAccountUi> _anyOfToCcHeader = new List<ExchangeAccountUi>();
        private List<ExchangeAccountUi> _anyOfToCcHeaderMemberOf = new List<ExchangeAccountUi>();
        private List<ExchangeAccountUi> _anyOfToHeader = new List<ExchangeAccountUi>();
        private List<ExchangeAccountUi> _from = new List<ExchangeAccountUi>();
        private List<ExchangeAccountUi> _fromMemberOf = new List<ExchangeAccountUi>();
        /// <summary>
        /// Items offered by the add-condition dropdown, filled from GetItems in OnInitialized and
        /// narrowed in Show.
        /// </summary>
        private DropdownItem<TransportRulesConditions>[] _conditions = Array.Empty<DropdownItem<TransportRulesConditions>>();
        private List<ExchangeAccountUi> _sentTo = new List<ExchangeAccountUi>();
        private List<ExchangeAccountUi> _sentToMemberOf = new List<ExchangeAccountUi>();
        private List<ExchangeAccountUi> _toHeaderMemberOf = new List<ExchangeAccountUi>();

        /// <summary>
        /// Maps each condition that is a plain boolean flag to the name of the Rule property that
        /// holds it. The six entries are exactly the conditions rendered through
        /// AddCheckBoxContainer below.
        /// </summary>
        protected override Dictionary<TransportRulesConditions, string> BooleanProperties { get; set; } = new Dictionary<TransportRulesConditions, string>
        {
            { TransportRulesConditions.SenderOverridenPolicyTip, "ApplyIfHasSenderOverride" },
            { TransportRulesConditions.AttachmentCantBeInspected, "ApplyIfAttachmentIsUnsupported" },
            { TransportRulesConditions.AttachmentNotCompleteScanning, "ApplyIfAttachmentProcessingLimitExceeded" },
            { TransportRulesConditions.AttachmentHasExecutableContent, "ApplyIfAttachmentHasExecutableContent" },
            { TransportRulesConditions.AttachmentPasswordProtected, "ApplyIfAttachmentIsPasswordProtected" },
            { TransportRulesConditions.MessageNotClassified, "ApplyIfHasNoClassification" }
        };

        /// <summary>
        /// Runs once when the component starts. IsLoading is set first so any render in between
        /// shows the spinner rather than editors bound to half-copied state.
        /// </summary>
        protected override void OnInitialized() {
            IsLoading = true;

            // The dropdown items are loaded before anything else, so _conditions is already filled
            // when Show later filters it.
            _conditions = GetItems();

            // With no Rule the local fields keep their empty defaults; BuildRenderTree shows only
            // the spinner in that case anyway.
            if (Rule != null) {
                _from = TransportRulesHelper.ConvertToList(Rule.ApplyIfFrom);
                // Rule holds the level as an int?; a null stays null and any other number is cast
                // to the matching SclLevels value.
                _applyIfSCLOver = Rule.ApplyIfSCLOver == null ? null : (SclLevels?)Rule.ApplyIfSCLOver;
                _fromMemberOf = TransportRulesHelper.ConvertToList(Rule.ApplyIfFromMemberOf);
                _sentTo = TransportRulesHelper.ConvertToList(Rule.ApplyIfSentTo);
                _sentToMemberOf = TransportRulesHelper.ConvertToList(Rule.ApplyIfSentToMemberOf);
                _toHeaderMemberOf = TransportRulesHelper.ConvertToList(Rule.ApplyIfAnyOfToHeaderMemberOf);
                _anyOfCcHeader = TransportRulesHelper.ConvertToList(Rule.ApplyIfAnyOfCcHeader);
                _anyOfCcHeaderMemberOf = TransportRulesHelper.ConvertToList(Rule.ApplyIfAnyOfCcHeaderMemberOf);
                _anyOfToCcHeader = TransportRulesHelper.ConvertToList(Rule.ApplyIfAnyOfToCcHeader);
                _anyOfToCcHeaderMemberOf = TransportRulesHelper.ConvertToList(Rule.ApplyIfAnyOfToCcHeaderMemberOf);
                _anyOfToHeader = TransportRulesHelper.ConvertToList(Rule.ApplyIfAnyOfToHeader);
                // Both size limits are converted with the same helper, so a null limit on the rule
                // becomes whatever ToKb returns for null.
                _attachmentSize = TransportRulesHelper.ToKb(Rule.ApplyIfAttachmentSizeOver);
                _messageSize = TransportRulesHelper.ToKb(Rule.ApplyIfMessageSizeOver);
            }

            // The base initialization runs only after every local copy has been filled from Rule.
            base.OnInitialized();

            IsLoading = false;
        }

        /// <summary>
        /// Invoked through the dropdown's Show callback whenever the user picks a condition to add.
        /// </summary>
        protected override void Show(TransportRulesConditions? condition) {
            base.Show(condition);

            // Once any condition is selected, "apply to all" is dropped from the list of choices
            // so it cannot be combined with real conditions. It is offered again once no
            // condition remains selected, because the render then passes the full list.
            if (SelectedConditions.Any()) {
                // Where produces a new array, and filtering an array that is already filtered
                // removes nothing more, so picking several conditions in a row is harmless.
                _conditions = _conditions.Where(c => c.Key != TransportRulesConditions.ApplyToAll).ToArray();
            }
        }

        /// <summary>
        /// Writes the state held outside Rule back into it, and does nothing without a Rule.
        /// Editors bound directly to Rule properties need no copy here because their change
        /// callbacks already set Rule.
        /// </summary>
        public void PopulateModel() {
            if (Rule == null) {
                return;
            }

            // An attribute editor is read only if it was captured and its condition is still
            // shown. If the condition was deleted, its delete callback has already set the Rule
            // property to null, and this check keeps the stale editor from writing it back.
            if (_senderPropertiesContainWords != null && IsShown(TransportRulesConditions.SenderPropertiesIncludeWords)) {
                Rule.ApplyIfSenderADAttributeContainsWords = _senderPropertiesContainWords.GetParameters();
            }

            if (_senderPropertiesMatchPatterns != null && IsShown(TransportRulesConditions.SenderPropertiesMatchesPatterns)) {
                Rule.ApplyIfSenderADAttributeMatchesPatterns = _senderPropertiesMatchPatterns.GetParameters();
            }

            if (_recipientPropertiesContainWords != null && IsShown(TransportRulesConditions.RecipientPropertiesIncludeWords)) {
                Rule.ApplyIfRecipientADAttributeContainsWords = _recipientPropertiesContainWords.GetParameters();
            }

            if (_recipientPropertiesMatchPatterns != null && IsShown(TransportRulesConditions.RecipientPropertiesMatchesPatterns)) {
                Rule.ApplyIfRecipientADAttributeMatchesPatterns = _recipientPropertiesMatchPatterns.GetParameters();
            }

            if (_attachmentProperties != null && IsShown(TransportRulesConditions.AttachmentPropertiesIncludeWords)) {
                Rule.ApplyIfAttachmentPropertyContainsWords = _attachmentProperties.GetParameters();
            }

            // All account lists are written back whether or not their condition is shown. A
            // deleted condition's list was reset to empty, so Rule receives whatever
            // ConvertToArray makes of an empty list.
            Rule.ApplyIfFrom = TransportRulesHelper.ConvertToArray(_from);
            Rule.ApplyIfFromMemberOf = TransportRulesHelper.ConvertToArray(_fromMemberOf);
            Rule.ApplyIfSentTo = TransportRulesHelper.ConvertToArray(_sentTo);
            Rule.ApplyIfSentToMemberOf = TransportRulesHelper.ConvertToArray(_sentToMemberOf);
            Rule.ApplyIfAnyOfToHeaderMemberOf = TransportRulesHelper.ConvertToArray(_toHeaderMemberOf);
            Rule.ApplyIfAnyOfToHeader = TransportRulesHelper.ConvertToArray(_anyOfToHeader);
            Rule.ApplyIfAnyOfCcHeader = TransportRulesHelper.ConvertToArray(_anyOfCcHeader);
            Rule.ApplyIfAnyOfCcHeaderMemberOf = TransportRulesHelper.ConvertToArray(_anyOfCcHeaderMemberOf);
            Rule.ApplyIfAnyOfToCcHeader = TransportRulesHelper.ConvertToArray(_anyOfToCcHeader);
            Rule.ApplyIfAnyOfToCcHeaderMemberOf = TransportRulesHelper.ConvertToArray(_anyOfToCcHeaderMemberOf);
            // A cleared SCL dropdown leaves the field null, and the cast keeps it null on Rule.
            Rule.ApplyIfSCLOver = (int?)_applyIfSCLOver;
            // The sizes go back through ToBytes, reversing the ToKb conversion done in
            // OnInitialized.
            Rule.ApplyIfAttachmentSizeOver = TransportRulesHelper.ToBytes(_attachmentSize);
            Rule.ApplyIfMessageSizeOver = TransportRulesHelper.ToBytes(_messageSize);
        }

        /// <summary>
        /// Takes the base GetConditions result as the starting selection. When it is empty, for
        /// example a new rule with no properties set, _applyAll becomes true and the "apply to all"
        /// checkbox is rendered checked.
        /// </summary>
        protected override void InitializeConditions() {
            SelectedConditions = GetConditions().ToHashSet();
            _applyAll = !SelectedConditions.Any();
        }

        /// <summary>
        /// Each Get*Conditions override follows the same pattern: it starts from an empty list,
        /// returns it at once if Rule is null, and adds one condition for each related Rule
        /// property that holds a usable value.
        /// </summary>
        protected override List<TransportRulesConditions> GetOtherConditions() {
            var selectedConditions = new List<TransportRulesConditions>();

            if (Rule == null) {
                return selectedConditions;
            }

            // IsNullOrEmpty means an empty string counts as unset, just like null.
            if (!string.IsNullOrEmpty(Rule.ApplyIfContentCharacterSetContainsWords)) {
                selectedConditions.Add(TransportRulesConditions.CharacterSetNameIncludesWords);
            }

            if (Rule.ApplyIfSenderManagementRelationship != null) {
                selectedConditions.Add(TransportRulesConditions.SenderRelationshipToRecipient);
            }
            
            // The property comparison counts only when both the attribute and the operator are
            // set. For example, an attribute with a null operator is not reported, so its
            // container does not open on load.
            if (Rule.ApplyIfADComparisonAttribute != null) {
                if (Rule.ApplyIfADComparisonOperator != null) {
                    selectedConditions.Add(TransportRulesConditions.SenderRecipientPropertyCompare);
                }
            }

            // Any non-null message type counts, including the first enum value.
            if (Rule.ApplyIfMessageTypeMatches != null){
                selectedConditions.Add(TransportRulesConditions.MessageType);
            }

            return selectedConditions;
        }

        /// <summary>
        /// Detects conditions whose values are sets of accounts stored directly on Rule.
        /// </summary>
        protected override List<TransportRulesConditions> GetMembersConditions() {
            var selectedConditions = new List<TransportRulesConditions>();

            if (Rule == null) {
                return selectedConditions;
            }

            // Because && binds tighter than ||, this reads as "first list non-empty or second list
            // non-empty". A rule with only ApplyIfBetweenMemberOf2 filled still opens the
            // between-members editor.
            if (Rule.ApplyIfBetweenMemberOf1 != null && Rule.ApplyIfBetweenMemberOf1.Any()
                || Rule.ApplyIfBetweenMemberOf2 != null && Rule.ApplyIfBetweenMemberOf2.Any()) {
                selectedConditions.Add(TransportRulesConditions.MessageBetweenGroupMembers);
            }
            // Only the manager addresses are checked. A rule that sets
            // ApplyIfManagerForEvaluatedUser without any addresses is not reported.
            if (Rule.ApplyIfManagerAddresses != null && Rule.ApplyIfManagerAddresses.Any()) {
                selectedConditions.Add(TransportRulesConditions.SenderRecipientManager);
            }

            return selectedConditions;
        }

        protected override List<TransportRulesConditions> GetOtherExtraConditions() {
            var selectedConditions = new List<TransportRulesConditions>();

            if (Rule == null) {
                return selectedConditions;
            }

            // Any non-null classification counts, even an empty string, because this check tests
            // for null rather than emptiness.
            if (Rule.ApplyIfHasClassification != null) {
                selectedConditions.Add(TransportRulesConditions.MessageClassified);
            }

            // This is a plain bool, so only true selects the condition; false cannot be told apart
            // from unset.
            if (Rule.ApplyIfHasNoClassification) {
                selectedConditions.Add(TransportRulesConditions.MessageNotClassified);
            }

            // This checks Rule's own value, not the _applyIfSCLOver copy, so it reflects the rule
            // as loaded or as last written by PopulateModel.
            if (Rule.ApplyIfSCLOver != null) {
                selectedConditions.Add(TransportRulesConditions.MessageSclGreaterOrEqual);
            }

            if (Rule.ApplyIfWithImportance != null) {
                selectedConditions.Add(TransportRulesConditions.MessageImportance);
            }

            // A header-words condition needs both the words and the header name. With only one of
            // them present the condition is not reported. This matches the delete callback in
            // BuildRenderTree, which clears both values together.
            if (!string.IsNullOrEmpty(Rule.ApplyIfHeaderContainsWords)
                && !string.IsNullOrEmpty(Rule.ApplyIfHeaderContainsMessageHeader)) {
                selectedConditions.Add(TransportRulesConditions.HeaderIncludesWords);
            }

            if (!string.IsNullOrEmpty(Rule.ApplyIfHeaderMatchesPatterns)
                && !string.IsNullOrEmpty(Rule.ApplyIfHeaderMatchesMessageHeader)) {
                selectedConditions.Add(TransportRulesConditions.HeaderMatchesPatterns);
            }

            return selectedConditions;
        }

        /// <summary>
        /// Covers the To and Cc header person and group-member conditions. Each array must be
        /// non-null and hold at least one element.
        /// </summary>
        protected override List<TransportRulesConditions> GetMessageConditions() {
            var selectedConditions = new List<TransportRulesConditions>();

            if (Rule == null) {
                return selectedConditions;
            }

            if (Rule.ApplyIfAnyOfToHeader != null && Rule.ApplyIfAnyOfToHeader.Any()) {
                selectedConditions.Add(TransportRulesConditions.MessageToContainsPerson);
            }

            if (Rule.ApplyIfAnyOfToHeaderMemberOf != null&& Rule.ApplyIfAnyOfToHeaderMemberOf.Any()) {
                selectedConditions.Add(TransportRulesConditions.MessageToContainsGroupMember);
            }

            if (Rule.ApplyIfAnyOfCcHeader != null && Rule.ApplyIfAnyOfCcHeader.Any()) {
                selectedConditions.Add(TransportRulesConditions.MessageCCContainsPerson);
            }

            return selectedConditions;
        } 

        /// <summary>
        /// Holds the rest of the To/Cc header conditions plus the message size limit.
        /// </summary>
        protected override List<TransportRulesConditions> GetMessageExtraConditions() {
            var selectedConditions = new List<TransportRulesConditions>();

            if (Rule == null) {
                return selectedConditions;
            }

            if (Rule.ApplyIfAnyOfCcHeaderMemberOf != null && Rule.ApplyIfAnyOfCcHeaderMemberOf.Any()) {
                selectedConditions.Add(TransportRulesConditions.MessageCCContainsGroupMember);
            }

            if (Rule.ApplyIfAnyOfToCcHeader != null && Rule.ApplyIfAnyOfToCcHeader.Any()) {
                selectedConditions.Add(TransportRulesConditions.MessageCCorToContainsPerson);
            }

            if (Rule.ApplyIfAnyOfToCcHeaderMemberOf != null && Rule.ApplyIfAnyOfToCcHeaderMemberOf.Any()) {
                selectedConditions.Add(TransportRulesConditions.MessageCCorToContainsGroupMember);
            }

            // Any non-null size counts, so a stored limit of zero still shows the size condition.
            if (Rule.ApplyIfMessageSizeOver != null) {
                selectedConditions.Add(TransportRulesConditions.MessageSizeGreaterOrEqual);
            }

            return selectedConditions;
        }

        /// <summary>
        /// Text-based attachment conditions count only when their string is non-empty. The
        /// unsupported-attachment flag counts only when true.
        /// </summary>
        protected override List<TransportRulesConditions> GetAttachmentConditions() {
            var selectedConditions = new List<TransportRulesConditions>();

            if (Rule == null) {
                return selectedConditions;
            }

            if (!string.IsNullOrEmpty(Rule.ApplyIfAttachmentContainsWords)) {
                selectedConditions.Add(TransportRulesConditions.AttachmentIncludesWords);
            }

            if (!string.IsNullOrEmpty(Rule.ApplyIfAttachmentMatchesPatterns)) {
                selectedConditions.Add(TransportRulesConditions.AttachmentMatchesPatterns);
            }

            if (Rule.ApplyIfAttachmentIsUnsupported) {
                selectedConditions.Add(TransportRulesConditions.AttachmentCantBeInspected);
            }

            if (!string.IsNullOrEmpty(Rule.ApplyIfAttachmentNameMatchesPatterns)) {
                selectedConditions.Add(TransportRulesConditions.AttachmentNameMatchesPatterns);
            }

            return selectedConditions;
        }

        /// <summary>
        /// The size limit counts when non-null, the flags when true, and the property list only
        /// when it holds at least one entry.
        /// </summary>
        protected override List<TransportRulesConditions> GetAttachmentExtraConditions() {
            var selectedConditions = new List<TransportRulesConditions>();

            if (Rule == null) {
                return selectedConditions;
            }

            if (!string.IsNullOrEmpty(Rule.ApplyIfAttachmentExtensionMatchesWords)) {
                selectedConditions.Add(TransportRulesConditions.AttachmentExtensionIncludesWords);
            }

            if (Rule.ApplyIfAttachmentSizeOver != null) {
                selectedConditions.Add(TransportRulesConditions.AttachmentSizeGreaterOrEqual);
            }

            if (Rule.ApplyIfAttachmentProcessingLimitExceeded) {
                selectedConditions.Add(TransportRulesConditions.AttachmentNotCompleteScanning);
            }

            if (Rule.ApplyIfAttachmentHasExecutableContent) {
                selectedConditions.Add(TransportRulesConditions.AttachmentHasExecutableContent);
            }

            if (Rule.ApplyIfAttachmentIsPasswordProtected) {
                selectedConditions.Add(TransportRulesConditions.AttachmentPasswordProtected);
            }

            // An empty property array is treated like null, so the attribute editor is not opened
            // for it.
            if (Rule.ApplyIfAttachmentPropertyContainsWords != null && Rule.ApplyIfAttachmentPropertyContainsWords.Any()) {
                selectedConditions.Add(TransportRulesConditions.AttachmentPropertiesIncludeWords);
            }

            return selectedConditions;
        }

        /// <summary>
        /// Each of the four subject and body text properties maps to its own condition; a property
        /// set to an empty string is ignored.
        /// </summary>
        protected override List<TransportRulesConditions> GetSubjectConditions() {
            var selectedConditions = new List<TransportRulesConditions>();

            if (Rule == null) {
                return selectedConditions;
            }

            if (!string.IsNullOrEmpty(Rule.ApplyIfSubjectContainsWords)) {
                selectedConditions.Add(TransportRulesConditions.SubjectContainsWords);
            }

            if (!string.IsNullOrEmpty(Rule.ApplyIfSubjectMatchesPatterns)) {
                selectedConditions.Add(TransportRulesConditions.SubjectMatchesPatterns);
            }

            if (!string.IsNullOrEmpty(Rule.ApplyIfSubjectOrBodyContainsWords)) {
                selectedConditions.Add(TransportRulesConditions.SubjectOrBodyContainsWords);
            }

            if (!string.IsNullOrEmpty(Rule.ApplyIfSubjectOrBodyMatchesPatterns)) {
                selectedConditions.Add(TransportRulesConditions.SubjectOrBodyMatchesPatterns);
            }

            return selectedConditions;
        }

        /// <summary>
        /// Account arrays must be non-empty and text properties non-empty. The location scope
        /// counts whenever it is non-null.
        /// </summary>
        protected override List<TransportRulesConditions> GetRecipientConditions() {
            var selectedConditions = new List<TransportRulesConditions>();

            if (Rule == null) {
                return selectedConditions;
            }

            if (Rule.ApplyIfSentTo != null && Rule.ApplyIfSentTo.Any()) {
                selectedConditions.Add(TransportRulesConditions.RecipientIsPerson);
            }

            if (Rule.ApplyIfSentToScope != null) {
                selectedConditions.Add(TransportRulesConditions.RecipientIsLocated);
            }

            if (Rule.ApplyIfSentToMemberOf != null && Rule.ApplyIfSentToMemberOf.Any()) {
                selectedConditions.Add(TransportRulesConditions.RecipientIsGroupMember);
            }

            if (!string.IsNullOrEmpty(Rule.ApplyIfRecipientAddressContainsWords)) {
                selectedConditions.Add(TransportRulesConditions.RecipientAddressIncludesWords);
            }

            if (!string.IsNullOrEmpty(Rule.ApplyIfRecipientAddressMatchesPatterns)) {
                selectedConditions.Add(TransportRulesConditions.RecipientAddressMatchesPatterns);
            }

            return selectedConditions;
        }

        protected override List<TransportRulesConditions> GetRecipientExtraConditions() {
            var selectedConditions = new List<TransportRulesConditions>();

            if (Rule == null) {
                return selectedConditions;
            }

            // The supervision-list setting is a nullable enum, so any set value, including the
            // first member, selects the condition.
            if (Rule.ApplyIfRecipientInSenderList != null) {
                selectedConditions.Add(TransportRulesConditions.RecipientInSupervisionList);
            }

            if (Rule.ApplyIfRecipientADAttributeContainsWords != null && Rule.ApplyIfRecipientADAttributeContainsWords.Any()) {
                selectedConditions.Add(TransportRulesConditions.RecipientPropertiesIncludeWords);
            }

            if (Rule.ApplyIfRecipientADAttributeMatchesPatterns != null && Rule.ApplyIfRecipientADAttributeMatchesPatterns.Any()) {
                selectedConditions.Add(TransportRulesConditions.RecipientPropertiesMatchesPatterns);
            }

            if (!string.IsNullOrEmpty(Rule.ApplyIfRecipientDomainIs)) {
                selectedConditions.Add(TransportRulesConditions.RecipientDomain);
            }

            if (!string.IsNullOrEmpty(Rule.ApplyIfAnyOfRecipientAddressContainsWords)) {
                selectedConditions.Add(TransportRulesConditions.AnyRecipientAddressIncludesWords);
            }

            if (!string.IsNullOrEmpty(Rule.ApplyIfAnyOfRecipientAddressMatchesPatterns)) {
                selectedConditions.Add(TransportRulesConditions.AnyRecipientAddressMatchesPatterns);
            }

            return selectedConditions;
        }

        /// <summary>
        /// Sender conditions follow the same tests as the recipient ones: non-empty accounts, a
        /// non-null scope and non-empty address words.
        /// </summary>
        protected override List<TransportRulesConditions> GetSenderConditions() {
            var selectedConditions = new List<TransportRulesConditions>();

            if (Rule == null) {
                return selectedConditions;
            }

            if (Rule.ApplyIfFrom != null && Rule.ApplyIfFrom.Any()) {
                selectedConditions.Add(TransportRulesConditions.SenderIsPerson);
            }

            if (Rule.ApplyIfFromScope != null) {
                selectedConditions.Add(TransportRulesConditions.SenderIsLocated);
            }

            if (Rule.ApplyIfFromMemberOf != null && Rule.ApplyIfFromMemberOf.Any()) {
                selectedConditions.Add(TransportRulesConditions.SenderIsGroupMember);
            }

            if (!string.IsNullOrEmpty(Rule.ApplyIfFromAddressContainsWords)) {
                selectedConditions.Add(TransportRulesConditions.SenderAddressIncludesWords);
            }

            return selectedConditions;
        }

        /// <summary>
        /// The attribute arrays need at least one entry; the sender override flag counts only when
        /// true.
        /// </summary>
        protected override List<TransportRulesConditions> GetSenderExtraConditions() {
            var selectedConditions = new List<TransportRulesConditions>();

            if (Rule == null) {
                return selectedConditions;
            }

            if (!string.IsNullOrEmpty(Rule.ApplyIfFromAddressMatchesPatterns)) {
                selectedConditions.Add(TransportRulesConditions.SenderAddressMatchesPatterns);
            }

            if (Rule.ApplyIfSenderADAttributeContainsWords != null && Rule.ApplyIfSenderADAttributeContainsWords.Any()) {
                selectedConditions.Add(TransportRulesConditions.SenderPropertiesIncludeWords);
            }

            if (Rule.ApplyIfSenderADAttributeMatchesPatterns != null && Rule.ApplyIfSenderADAttributeMatchesPatterns.Any()) {
                selectedConditions.Add(TransportRulesConditions.SenderPropertiesMatchesPatterns);
            }

            if (Rule.ApplyIfHasSenderOverride) {
                selectedConditions.Add(TransportRulesConditions.SenderOverridenPolicyTip);
            }

            if (!string.IsNullOrEmpty(Rule.ApplyIfSenderDomainIs)) {
                selectedConditions.Add(TransportRulesConditions.SenderDomain);
            }

            return selectedConditions;
        }

        /// <summary>
        /// Reports whether the rule would carry any condition, with "apply to all" counting as one.
        /// The Get*Conditions overrides here read only Rule, so values still held in the local
        /// fields count only after PopulateModel has copied them in.
        /// </summary>
        public bool ConditionExists() {
            var conditions = GetConditions();
            return _applyAll || conditions.Any();
        }

        /// <summary>
        /// Draws the whole section. While Rule is null or loading is in progress it outputs only a
        /// spinner and skips every editor.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            if (Rule == null || IsLoading) {
                builder.OpenComponent<Spinner>(0);
                builder.CloseComponent();
                return;
            }

            // The dropdown gets the filtered _conditions once anything is selected, and the full
            // GetItems list otherwise.
            builder.OpenComponent<TransportRuleDropdownButton<TransportRulesConditions>>(1);
            builder.AddComponentParameter(2, "Items", SelectedConditions.Any() ? _conditions : GetItems());
            // The callback is created with this component as receiver, so Blazor re-renders the
            // section after Show runs and the new container appears.
            builder.AddComponentParameter(3, "Show", EventCallback.Factory.Create<TransportRulesConditions>(this, condition => Show(condition)));
            builder.CloseComponent();

            // Each condition gets its own fixed outer sequence number, 4 to 56, wrapped in a
            // region by the helper, so containers can appear and disappear without confusing the
            // render diff. The For expression names the Rule property, while this editor binds the
            // local _from list, which reaches Rule through PopulateModel.
            AddRuleContainerFor(builder, 4, TransportRulesConditions.SenderIsPerson, () => Rule.ApplyIfFrom,
                () => _from = new List<ExchangeAccountUi>(),
                AccountsListContent(Options, _from, value => _from = value));

            // Scope dropdowns bind directly to Rule, so delete only has to null the property.
            AddRuleContainerFor(builder, 5, TransportRulesConditions.SenderIsLocated, () => Rule.ApplyIfFromScope,
                () => Rule.ApplyIfFromScope = null,
                DropdownEnumContent(Rule.ApplyIfFromScope, value => Rule.ApplyIfFromScope = value));

            AddRuleContainerFor(builder, 6, TransportRulesConditions.SenderIsGroupMember, () => Rule.ApplyIfFromMemberOf,
                () => _fromMemberOf = new List<ExchangeAccountUi>(),
                AccountsListContent(Options, _fromMemberOf, value => _fromMemberOf = value));

            // Text conditions bind their text area directly to the Rule string; delete sets it to
            // null, which the detection methods treat as unset.
            AddRuleContainerFor(builder, 7, TransportRulesConditions.SenderAddressIncludesWords, () => Rule.ApplyIfFromAddressContainsWords,
                () => Rule.ApplyIfFromAddressContainsWords = null,
                TextAreaContent(Rule.ApplyIfFromAddressContainsWords, value => Rule.ApplyIfFromAddressContainsWords = value));

            AddRuleContainerFor(builder, 8, TransportRulesConditions.SenderAddressMatchesPatterns, () => Rule.ApplyIfFromAddressMatchesPatterns,
                () => Rule.ApplyIfFromAddressMatchesPatterns = null,
                TextAreaContent(Rule.ApplyIfFromAddressMatchesPatterns, value => Rule.ApplyIfFromAddressMatchesPatterns = value));

            // The attribute editor receives Rule's current entries as its starting items, and its
            // instance is stored in _senderPropertiesContainWords for PopulateModel to read later.
            // Delete nulls the Rule array, and the IsShown check in PopulateModel keeps the old
            // editor from refilling it.
            AddRuleContainerFor(builder, 9, TransportRulesConditions.SenderPropertiesIncludeWords, () => Rule.ApplyIfSenderADAttributeContainsWords,
                () => Rule.ApplyIfSenderADAttributeContainsWords = null,
                AttributesEditorContent<ExchangeTransportRuleADComparisonAttributeEnumUi>(Rule.ApplyIfSenderADAttributeContainsWords, editor => _senderPropertiesContainWords = editor));

            AddRuleContainerFor(builder, 10, TransportRulesConditions.SenderPropertiesMatchesPatterns, () => Rule.ApplyIfSenderADAttributeMatchesPatterns,
                () => Rule.ApplyIfSenderADAttributeMatchesPatterns = null,
                AttributesEditorContent<ExchangeTransportRuleADComparisonAttributeEnumUi>(Rule.ApplyIfSenderADAttributeMatchesPatterns, editor => _senderPropertiesMatchPatterns = editor));

            // Boolean conditions use the checkbox container, whose delete sets the flag to false
            // instead of null.
            AddCheckBoxContainer(builder, 11, TransportRulesConditions.SenderOverridenPolicyTip, () => Rule.ApplyIfHasSenderOverride,
                Rule.ApplyIfHasSenderOverride, value => Rule.ApplyIfHasSenderOverride = value);

            AddRuleContainerFor(builder, 12, TransportRulesConditions.SenderDomain, () => Rule.ApplyIfSenderDomainIs,
                () => Rule.ApplyIfSenderDomainIs = null,
                TextAreaContent(Rule.ApplyIfSenderDomainIs, value => Rule.ApplyIfSenderDomainIs = value));

            // Recipient-is-person uses MailboxesOptions, while every other account list here uses
            // Options, so this picker offers a different set of accounts.
            AddRuleContainerFor(builder, 13, TransportRulesConditions.RecipientIsPerson, () => Rule.ApplyIfSentTo,
                () => _sentTo = new List<ExchangeAccountUi>(),
                AccountsListContent(MailboxesOptions, _sentTo, value => _sentTo = value));

            AddRuleContainerFor(builder, 14, TransportRulesConditions.RecipientIsLocated, () => Rule.ApplyIfSentToScope,
                () => Rule.ApplyIfSentToScope = null,
                DropdownEnumContent(Rule.ApplyIfSentToScope, value => Rule.ApplyIfSentToScope = value));

            AddRuleContainerFor(builder, 15, TransportRulesConditions.RecipientIsGroupMember, () => Rule.ApplyIfSentToMemberOf,
                () => _sentToMemberOf = new List<ExchangeAccountUi>(),
                AccountsListContent(Options, _sentToMemberOf, value => _sentToMemberOf = value));

            AddRuleContainerFor(builder, 16, TransportRulesConditions.RecipientAddressIncludesWords, () => Rule.ApplyIfRecipientAddressContainsWords,
                () => Rule.ApplyIfRecipientAddressContainsWords = null,
                TextAreaContent(Rule.ApplyIfRecipientAddressContainsWords, value => Rule.ApplyIfRecipientAddressContainsWords = value));

            AddRuleContainerFor(builder, 17, TransportRulesConditions.RecipientAddressMatchesPatterns, () => Rule.ApplyIfRecipientAddressMatchesPatterns,
                () => Rule.ApplyIfRecipientAddressMatchesPatterns = null,
                TextAreaContent(Rule.ApplyIfRecipientAddressMatchesPatterns, value => Rule.ApplyIfRecipientAddressMatchesPatterns = value));

            AddRuleContainerFor(builder, 18, TransportRulesConditions.RecipientInSupervisionList, () => Rule.ApplyIfRecipientInSenderList,
                () => Rule.ApplyIfRecipientInSenderList = null,
                DropdownEnumContent(Rule.ApplyIfRecipientInSenderList, value => Rule.ApplyIfRecipientInSenderList = value));

            AddRuleContainerFor(builder, 19, TransportRulesConditions.RecipientPropertiesIncludeWords, () => Rule.ApplyIfRecipientADAttributeContainsWords,
                () => Rule.ApplyIfRecipientADAttributeContainsWords = null,
                AttributesEditorContent<ExchangeTransportRuleADComparisonAttributeEnumUi>(Rule.ApplyIfRecipientADAttributeContainsWords, editor => _recipientPropertiesContainWords = editor));

            AddRuleContainerFor(builder, 20, TransportRulesConditions.RecipientPropertiesMatchesPatterns, () => Rule.ApplyIfRecipientADAttributeMatchesPatterns,
                () => Rule.ApplyIfRecipientADAttributeMatchesPatterns = null,
                AttributesEditorContent<ExchangeTransportRuleADComparisonAttributeEnumUi>(Rule.ApplyIfRecipientADAttributeMatchesPatterns, editor => _recipientPropertiesMatchPatterns = editor));

            AddRuleContainerFor(builder, 21, TransportRulesConditions.RecipientDomain, () => Rule.ApplyIfRecipientDomainIs,
                () => Rule.ApplyIfRecipientDomainIs = null,
                TextAreaContent(Rule.ApplyIfRecipientDomainIs, value => Rule.ApplyIfRecipientDomainIs = value));

            AddRuleContainerFor(builder, 22, TransportRulesConditions.SubjectContainsWords, () => Rule.ApplyIfSubjectContainsWords,
                () => Rule.ApplyIfSubjectContainsWords = null,
                TextAreaContent(Rule.ApplyIfSubjectContainsWords, value => Rule.ApplyIfSubjectContainsWords = value));

            AddRuleContainerFor(builder, 23, TransportRulesConditions.SubjectMatchesPatterns, () => Rule.ApplyIfSubjectMatchesPatterns,
                () => Rule.ApplyIfSubjectMatchesPatterns = null,
                TextAreaContent(Rule.ApplyIfSubjectMatchesPatterns, value => Rule.ApplyIfSubjectMatchesPatterns = value));

            AddRuleContainerFor(builder, 24, TransportRulesConditions.SubjectOrBodyContainsWords, () => Rule.ApplyIfSubjectOrBodyContainsWords,
                () => Rule.ApplyIfSubjectOrBodyContainsWords = null,
                TextAreaContent(Rule.ApplyIfSubjectOrBodyContainsWords, value => Rule.ApplyIfSubjectOrBodyContainsWords = value));

            AddRuleContainerFor(builder, 25, TransportRulesConditions.SubjectOrBodyMatchesPatterns, () => Rule.ApplyIfSubjectOrBodyMatchesPatterns,
                () => Rule.ApplyIfSubjectOrBodyMatchesPatterns = null,
                TextAreaContent(Rule.ApplyIfSubjectOrBodyMatchesPatterns, value => Rule.ApplyIfSubjectOrBodyMatchesPatterns = value));

            AddRuleContainerFor(builder, 26, TransportRulesConditions.AttachmentIncludesWords, () => Rule.ApplyIfAttachmentContainsWords,
                () => Rule.ApplyIfAttachmentContainsWords = null,
                TextAreaContent(Rule.ApplyIfAttachmentContainsWords, value => Rule.ApplyIfAttachmentContainsWords = value));

            AddRuleContainerFor(builder, 27, TransportRulesConditions.AttachmentMatchesPatterns, () => Rule.ApplyIfAttachmentMatchesPatterns,
                () => Rule.ApplyIfAttachmentMatchesPatterns = null,
                TextAreaContent(Rule.ApplyIfAttachmentMatchesPatterns, value => Rule.ApplyIfAttachmentMatchesPatterns = value));

            AddCheckBoxContainer(builder, 28, TransportRulesConditions.AttachmentCantBeInspected, () => Rule.ApplyIfAttachmentIsUnsupported,
                Rule.ApplyIfAttachmentIsUnsupported, value => Rule.ApplyIfAttachmentIsUnsupported = value);

            AddRuleContainerFor(builder, 29, TransportRulesConditions.AttachmentNameMatchesPatterns, () => Rule.ApplyIfAttachmentNameMatchesPatterns,
                () => Rule.ApplyIfAttachmentNameMatchesPatterns = null,
                TextAreaContent(Rule.ApplyIfAttachmentNameMatchesPatterns, value => Rule.ApplyIfAttachmentNameMatchesPatterns = value));

            AddRuleContainerFor(builder, 30, TransportRulesConditions.AttachmentExtensionIncludesWords, () => Rule.ApplyIfAttachmentExtensionMatchesWords,
                () => Rule.ApplyIfAttachmentExtensionMatchesWords = null,
                TextAreaContent(Rule.ApplyIfAttachmentExtensionMatchesWords, value => Rule.ApplyIfAttachmentExtensionMatchesWords = value));

            // The number input edits kilobytes in _attachmentSize; delete nulls that field, and
            // PopulateModel then writes the converted null into Rule.
            AddRuleContainerFor(builder, 31, TransportRulesConditions.AttachmentSizeGreaterOrEqual, () => Rule.ApplyIfAttachmentSizeOver,
                () => _attachmentSize = null,
                NumberInputContent(_attachmentSize, value => _attachmentSize = value));

            AddCheckBoxContainer(builder, 32, TransportRulesConditions.AttachmentNotCompleteScanning, () => Rule.ApplyIfAttachmentProcessingLimitExceeded,
                Rule.ApplyIfAttachmentProcessingLimitExceeded, value => Rule.ApplyIfAttachmentProcessingLimitExceeded = value);

            AddCheckBoxContainer(builder, 33, TransportRulesConditions.AttachmentHasExecutableContent, () => Rule.ApplyIfAttachmentHasExecutableContent,
                Rule.ApplyIfAttachmentHasExecutableContent, value => Rule.ApplyIfAttachmentHasExecutableContent = value);

            AddCheckBoxContainer(builder, 34, TransportRulesConditions.AttachmentPasswordProtected, () => Rule.ApplyIfAttachmentIsPasswordProtected,
                Rule.ApplyIfAttachmentIsPasswordProtected, value => Rule.ApplyIfAttachmentIsPasswordProtected = value);

            // Attachment properties use the AttachmentProperties enum for their attribute choices
            // rather than the directory attribute enum used by the sender and recipient editors.
            AddRuleContainerFor(builder, 35, TransportRulesConditions.AttachmentPropertiesIncludeWords, () => Rule.ApplyIfAttachmentPropertyContainsWords,
                () => Rule.ApplyIfAttachmentPropertyContainsWords = null,
                AttributesEditorContent<AttachmentProperties>(Rule.ApplyIfAttachmentPropertyContainsWords, editor => _attachmentProperties = editor));

            AddRuleContainerFor(builder, 36, TransportRulesConditions.AnyRecipientAddressIncludesWords, () => Rule.ApplyIfAnyOfRecipientAddressContainsWords,
                () => Rule.ApplyIfAnyOfRecipientAddressContainsWords = null,
                TextAreaContent(Rule.ApplyIfAnyOfRecipientAddressContainsWords, value => Rule.ApplyIfAnyOfRecipientAddressContainsWords = value));

            AddRuleContainerFor(builder, 37, TransportRulesConditions.AnyRecipientAddressMatchesPatterns, () => Rule.ApplyIfAnyOfRecipientAddressMatchesPatterns,
                () => Rule.ApplyIfAnyOfRecipientAddressMatchesPatterns = null,
                TextAreaContent(Rule.ApplyIfAnyOfRecipientAddressMatchesPatterns, value => Rule.ApplyIfAnyOfRecipientAddressMatchesPatterns = value));

            // The To/Cc header editors all bind local lists, so their values reach Rule only
            // through PopulateModel.
            AddRuleContainerFor(builder, 38, TransportRulesConditions.MessageToContainsPerson, () => Rule.ApplyIfAnyOfToHeader,
                () => _anyOfToHeader = new List<ExchangeAccountUi>(),
                AccountsListContent(Options, _anyOfToHeader, value => _anyOfToHeader = value));

            AddRuleContainerFor(builder, 39, TransportRulesConditions.MessageToContainsGroupMember, () => Rule.ApplyIfAnyOfToHeaderMemberOf,
                () => _toHeaderMemberOf = new List<ExchangeAccountUi>(),
                AccountsListContent(Options, _toHeaderMemberOf, value => _toHeaderMemberOf = value));

            AddRuleContainerFor(builder, 40, TransportRulesConditions.MessageCCContainsPerson, () => Rule.ApplyIfAnyOfCcHeader,
                () => _anyOfCcHeader = new List<ExchangeAccountUi>(),
                AccountsListContent(Options, _anyOfCcHeader, value => _anyOfCcHeader = value));

            AddRuleContainerFor(builder, 41, TransportRulesConditions.MessageCCContainsGroupMember, () => Rule.ApplyIfAnyOfCcHeaderMemberOf,
                () => _anyOfCcHeaderMemberOf = new List<ExchangeAccountUi>(),
                AccountsListContent(Options, _anyOfCcHeaderMemberOf, value => _anyOfCcHeaderMemberOf = value));

            AddRuleContainerFor(builder, 42, TransportRulesConditions.MessageCCorToContainsPerson, () => Rule.ApplyIfAnyOfToCcHeader,
                () => _anyOfToCcHeader = new List<ExchangeAccountUi>(),
                AccountsListContent(Options, _anyOfToCcHeader, value => _anyOfToCcHeader = value));

            AddRuleContainerFor(builder, 43, TransportRulesConditions.MessageCCorToContainsGroupMember, () => Rule.ApplyIfAnyOfToCcHeaderMemberOf,
                () => _anyOfToCcHeaderMemberOf = new List<ExchangeAccountUi>(),
                AccountsListContent(Options, _anyOfToCcHeaderMemberOf, value => _anyOfToCcHeaderMemberOf = value));

            // Message size follows the same kilobyte field and null-on-delete pattern as
            // attachment size.
            AddRuleContainerFor(builder, 44, TransportRulesConditions.MessageSizeGreaterOrEqual, () => Rule.ApplyIfMessageSizeOver,
                () => _messageSize = null,
                NumberInputContent(_messageSize, value => _messageSize = value));

            AddRuleContainerFor(builder, 45, TransportRulesConditions.CharacterSetNameIncludesWords, () => Rule.ApplyIfContentCharacterSetContainsWords,
                () => Rule.ApplyIfContentCharacterSetContainsWords = null,
                TextAreaContent(Rule.ApplyIfContentCharacterSetContainsWords, value => Rule.ApplyIfContentCharacterSetContainsWords = value));

            AddRuleContainerFor(builder, 46, TransportRulesConditions.SenderRelationshipToRecipient, () => Rule.ApplyIfSenderManagementRelationship,
                () => Rule.ApplyIfSenderManagementRelationship = null,
                DropdownEnumContent(Rule.ApplyIfSenderManagementRelationship, value => Rule.ApplyIfSenderManagementRelationship = value));

            // The For expression points only at the first group list, but delete clears both,
            // because detection treats either non-empty list as the condition being present.
            AddRuleContainerFor(builder, 47, TransportRulesConditions.MessageBetweenGroupMembers, () => Rule.ApplyIfBetweenMemberOf1,
                () => {
                    Rule.ApplyIfBetweenMemberOf1 = null;
                    Rule.ApplyIfBetweenMemberOf2 = null;
                },
                childBuilder => {
                    // The editor receives both arrays from Rule and writes each change straight
                    // back through its own callback, so PopulateModel has nothing to copy for this
                    // condition.
                    childBuilder.OpenComponent<MessageBetweenMembersEditor>(0);
                    childBuilder.AddComponentParameter(1, "OrgItemId", OrgItemId);
                    childBuilder.AddComponentParameter(2, "AccountsDest", Rule.ApplyIfBetweenMemberOf2);
                    childBuilder.AddComponentParameter(3, "AccountsDestChanged", EventCallback.Factory.Create<ExchangeAccountUi[]>(this, value => Rule.ApplyIfBetweenMemberOf2 = value));
                    childBuilder.AddComponentParameter(4, "AccountsOrigin", Rule.ApplyIfBetweenMemberOf1);
                    childBuilder.AddComponentParameter(5, "AccountsOriginChanged", EventCallback.Factory.Create<ExchangeAccountUi[]>(this, value => Rule.ApplyIfBetweenMemberOf1 = value));
                    childBuilder.CloseComponent();
                });

            // Delete clears both the evaluated-user choice and the addresses, so removing the
            // condition leaves neither half behind.
            AddRuleContainerFor(builder, 48, TransportRulesConditions.SenderRecipientManager, () => Rule.ApplyIfManagerAddresses,
                () => {
                    Rule.ApplyIfManagerForEvaluatedUser = null;
                    Rule.ApplyIfManagerAddresses = null;
                },
                childBuilder => {
                    childBuilder.OpenComponent<ManagerEditor>(0);
                    childBuilder.AddComponentParameter(1, "OrgItemId", OrgItemId);
                    childBuilder.AddComponentParameter(2, "Accounts", Rule.ApplyIfManagerAddresses);
                    childBuilder.AddComponentParameter(3, "AccountsChanged", EventCallback.Factory.Create<ExchangeAccountUi[]>(this, value => Rule.ApplyIfManagerAddresses = value));
                    childBuilder.AddComponentParameter(4, "UserType", Rule.ApplyIfManagerForEvaluatedUser);
                    childBuilder.AddComponentParameter(5, "UserTypeChanged", EventCallback.Factory.Create<ExchangeTransportRuleManagerForEvaluatedUserEnumUi?>(this, value => Rule.ApplyIfManagerForEvaluatedUser = value));
                    childBuilder.CloseComponent();
                });

            // Both halves of the comparison are cleared together, since detection needs both to be
            // non-null.
            AddRuleContainerFor(builder, 49, TransportRulesConditions.SenderRecipientPropertyCompare, () => Rule.ApplyIfADComparisonAttribute,
                () => {
                    Rule.ApplyIfADComparisonAttribute = null;
                    Rule.ApplyIfADComparisonOperator = null;
                },
                childBuilder => {
                    childBuilder.OpenComponent<AttributeComparisonEditor>(0);
                    childBuilder.AddComponentParameter(1, "ComparisonAttribute", Rule.ApplyIfADComparisonAttribute);
                    childBuilder.AddComponentParameter(2, "ComparisonAttributeChanged", EventCallback.Factory.Create<ExchangeTransportRuleADComparisonAttributeEnumUi?>(this, value => Rule.ApplyIfADComparisonAttribute = value));
                    childBuilder.AddComponentParameter(3, "ComparisonOperator", Rule.ApplyIfADComparisonOperator);
                    childBuilder.AddComponentParameter(4, "ComparisonOperatorChanged", EventCallback.Factory.Create<ExchangeTransportRuleADComparisonOperatorEnumUi?>(this, value => Rule.ApplyIfADComparisonOperator = value));
                    childBuilder.CloseComponent();
                });

            AddRuleContainerFor(builder, 50, TransportRulesConditions.MessageType, () => Rule.ApplyIfMessageTypeMatches,
                () => Rule.ApplyIfMessageTypeMatches = null,
                DropdownEnumContent(Rule.ApplyIfMessageTypeMatches, value => Rule.ApplyIfMessageTypeMatches = value));

            // The classification dropdown offers the MessageClassifications items and stores the
            // chosen key string directly on Rule.
            AddRuleContainerFor(builder, 51, TransportRulesConditions.MessageClassified, () => Rule.ApplyIfHasClassification,
                () => Rule.ApplyIfHasClassification = null,
                childBuilder => {
                    childBuilder.OpenComponent<Dropdown<string>>(0);
                    childBuilder.AddComponentParameter(1, "Items", MessageClassifications);
                    childBuilder.AddComponentParameter(2, "SelectedKey", Rule.ApplyIfHasClassification);
                    childBuilder.AddComponentParameter(3, "SelectedKeyChanged", EventCallback.Factory.Create<string>(this, value => Rule.ApplyIfHasClassification = value));
                    childBuilder.CloseComponent();
                });

            AddCheckBoxContainer(builder, 52, TransportRulesConditions.MessageNotClassified, () => Rule.ApplyIfHasNoClassification,
                Rule.ApplyIfHasNoClassification, value => Rule.ApplyIfHasNoClassification = value);

            // Unlike the other dropdowns, the SCL level binds to the local _applyIfSCLOver, and
            // PopulateModel casts it to an int for Rule.
            AddRuleContainerFor(builder, 53, TransportRulesConditions.MessageSclGreaterOrEqual, () => Rule.ApplyIfSCLOver,
                () => _applyIfSCLOver = null,
                DropdownEnumContent(_applyIfSCLOver, value => _applyIfSCLOver = value));

            AddRuleContainerFor(builder, 54, TransportRulesConditions.MessageImportance, () => Rule.ApplyIfWithImportance,
                () => Rule.ApplyIfWithImportance = null,
                DropdownEnumContent(Rule.ApplyIfWithImportance, value => Rule.ApplyIfWithImportance = value));

            // The header editor edits two Rule strings at once, the words and the header name, and
            // delete nulls both because detection requires both.
            AddRuleContainerFor(builder, 55, TransportRulesConditions.HeaderIncludesWords, () => Rule.ApplyIfHeaderContainsWords,
                () => {
                    Rule.ApplyIfHeaderContainsWords = null;
                    Rule.ApplyIfHeaderContainsMessageHeader = null;
                },
                HeaderEditorContent(Rule.ApplyIfHeaderContainsWords, value => Rule.ApplyIfHeaderContainsWords = value,
                    Rule.ApplyIfHeaderContainsMessageHeader, value => Rule.ApplyIfHeaderContainsMessageHeader = value));

            AddRuleContainerFor(builder, 56, TransportRulesConditions.HeaderMatchesPatterns, () => Rule.ApplyIfHeaderMatchesPatterns,
                () => {
                    Rule.ApplyIfHeaderMatchesPatterns = null;
                    Rule.ApplyIfHeaderMatchesMessageHeader = null;
                },
                HeaderEditorContent(Rule.ApplyIfHeaderMatchesPatterns, value => Rule.ApplyIfHeaderMatchesPatterns = value,
                    Rule.ApplyIfHeaderMatchesMessageHeader, value => Rule.ApplyIfHeaderMatchesMessageHeader = value));

            // "Apply to all" renders when the user picked it from the dropdown or when the rule
            // had no conditions at start-up. If only _applyAll holds it open, unchecking the box
            // sets _applyAll false and the container disappears on the next render. Its sequence
            // numbers 57 to 59 follow the condition regions.
            if (IsShown(TransportRulesConditions.ApplyToAll) || _applyAll) {
                builder.OpenComponent<RuleContainer>(57);
                // Deleting resets the flag and also hides the condition, so neither route can keep
                // the container visible.
                builder.AddComponentParameter(58, "DeleteClicked", EventCallback.Factory.Create(this, () => {
                    _applyAll = false;
                    Hide(TransportRulesConditions.ApplyToAll);
                }));
                builder.AddComponentParameter(59, "ChildContent", (RenderFragment)(childBuilder => {
                    childBuilder.OpenComponent<CheckBox>(0);
                    childBuilder.AddComponentParameter(1, "Label", LocalizationHelper.Localize(this, "Label.ApplyAll"));
                    childBuilder.AddComponentParameter(2, "Checked", _applyAll);
                    childBuilder.AddComponentParameter(3, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _applyAll = value));
                    childBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Renders one removable container for a shown condition and outputs nothing for a hidden
        /// one. The region gives the inner component its own sequence space, so the numbers 0 to 3
        /// used here do not clash across conditions.
        /// </summary>
        private void AddRuleContainerFor<TValue>(RenderTreeBuilder builder, int sequence, TransportRulesConditions condition,
            Expression<Func<TValue>> forExpression, Action clear, RenderFragment content) {
            if (!IsShown(condition)) {
                return;
            }

            builder.OpenRegion(sequence);
            builder.OpenComponent<RuleContainerFor<TValue>>(0);
            builder.AddComponentParameter(1, "For", forExpression);
            // The value is cleared before the condition is hidden, so a re-render triggered by the
            // hide no longer sees the old value.
            builder.AddComponentParameter(2, "DeleteClicked", EventCallback.Factory.Create(this, () => {
                clear();
                Hide(condition);
            }));
            builder.AddComponentParameter(3, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a shown boolean condition as a checkbox inside a removable container. The value
        /// argument is the flag read at render time, and setValue writes it back to Rule.
        /// </summary>
        private void AddCheckBoxContainer(RenderTreeBuilder builder, int sequence, TransportRulesConditions condition,
            Expression<Func<bool>> forExpression, bool value, Action<bool> setValue) {
            if (!IsShown(condition)) {
                return;
            }

            builder.OpenRegion(sequence);
            builder.OpenComponent<RuleContainer>(0);
            // Delete writes false through the same setter as the checkbox, so the Rule flag is
            // reset before the condition is hidden.
            builder.AddComponentParameter(1, "DeleteClicked", EventCallback.Factory.Create(this, () => {
                setValue(false);
                Hide(condition);
            }));
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(childBuilder => {
                childBuilder.OpenComponent<CheckBoxFor<bool>>(0);
                childBuilder.AddComponentParameter(1, "For", forExpression);
                childBuilder.AddComponentParameter(2, "Value", value);
                childBuilder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create(this, setValue));
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds a fragment around an account picker. The list passed in is the one held at render
        /// time; AccountsChanged hands the new list to setAccounts, which replaces the field, and
        /// the next render passes the replacement. HideIfGridEmpty is always true for these
        /// pickers.
        /// </summary>
        private RenderFragment AccountsListContent(ExchangeAccountOptions options, List<ExchangeAccountUi> accounts,
            Action<List<ExchangeAccountUi>> setAccounts) => builder => {
            builder.OpenComponent<AccountsList>(0);
            builder.AddComponentParameter(1, "Options", options);
            builder.AddComponentParameter(2, "HideIfGridEmpty", true);
            builder.AddComponentParameter(3, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(4, "Accounts", accounts);
            builder.AddComponentParameter(5, "AccountsChanged", EventCallback.Factory.Create(this, setAccounts));
            builder.CloseComponent();
        };

        /// <summary>
        /// A text area whose value changes go to setValue, with this component as receiver so the
        /// section re-renders after each edit.
        /// </summary>
        private RenderFragment TextAreaContent(string value, Action<string> setValue) => builder => {
            builder.OpenComponent<TextAreaInput>(0);
            builder.AddComponentParameter(1, "Value", value);
            builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            builder.CloseComponent();
        };

        /// <summary>
        /// Shared by both size limits. The input is typed long? so clearing it yields null rather
        /// than zero.
        /// </summary>
        private RenderFragment NumberInputContent(long? value, Action<long?> setValue) => builder => {
            builder.OpenComponent<NumberInput<long?>>(0);
            builder.AddComponentParameter(1, "Value", value);
            builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            builder.CloseComponent();
        };

        /// <summary>
        /// Enum dropdown for any nullable enum condition, with a localized default label. Values
        /// flow in through value and out through setValue, which may target either Rule or a local
        /// field.
        /// </summary>
        private RenderFragment DropdownEnumContent<TEnum>(TEnum? value, Action<TEnum?> setValue) where TEnum : struct, Enum => builder => {
            builder.OpenComponent<DropdownEnum<TEnum>>(0);
            builder.AddComponentParameter(1, "DefaultLabel", LocalizationHelper.Localize(this, "Item.Default"));
            builder.AddComponentParameter(2, "Value", value);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            builder.CloseComponent();
        };

        /// <summary>
        /// Builds an attribute editor seeded with the given items. The component reference capture
        /// hands the live instance to captureEditor, which is how the editor fields get set;
        /// PopulateModel then pulls the edited entries through GetParameters.
        /// </summary>
        private RenderFragment AttributesEditorContent<TEnum>(TransportRulePropertyParameter[] items,
            Action<AttributesEditor<TEnum>> captureEditor) where TEnum : struct, Enum => builder => {
            builder.OpenComponent<AttributesEditor<TEnum>>(0);
            builder.AddComponentParameter(1, "Items", items);
            builder.AddComponentReferenceCapture(2, editor => captureEditor((AttributesEditor<TEnum>)editor));
            builder.CloseComponent();
        };

        /// <summary>
        /// Wraps the header editor, passing the content and the header name as two separately bound
        /// values, each with its own change callback.
        /// </summary>
        private RenderFragment HeaderEditorContent(string content, Action<string> setContent,
            string headerName, Action<string> setHeaderName) => builder => {
            builder.OpenComponent<HeaderMatchesEditor>(0);
            builder.AddComponentParameter(1, "Content", content);
            builder.AddComponentParameter(2, "ContentChanged", EventCallback.Factory.Create(this, setContent));
            builder.AddComponentParameter(3, "HeaderName", headerName);
            builder.AddComponentParameter(4, "HeaderNameChanged", EventCallback.Factory.Create(this, setHeaderName));
            builder.CloseComponent();
        };
    }
}
