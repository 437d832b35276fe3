/*
 * Renders the settings form for the domain expiration scheduled task and converts between its
 * inputs and the task's keyed parameter list. SetParameters reads each keyed parameter into a
 * private field. BuildRenderTree draws one input per field, each with a callback that writes the
 * edited value back into that field. GetParameters then packs the fields into a new parameter
 * array under the same keys. The fields are the only state these three methods share, so every
 * value that is loaded, shown, edited and saved passes through its field.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks
{
    /// <summary>
    /// Supplies the task-specific parts of ScheduleTaskBase: the task identifier, the parameter
    /// keys and the hand-built form.
    /// </summary>
    public class DomainExpiration : ScheduleTaskBase
    {
        /// <summary>
        /// A fixed string, so every instance of this component reports the same task identifier.
        /// </summary>
        public override string TaskId { get; } = "SCHEDULE_TASK_DOMAIN_EXPIRATION";

        /// <summary>
        /// Injected navigation service, used only to supply a default web portal URL from the
        /// application's base address.
        /// </summary>
        [Inject] private NavigationManager Nav { get; set; }

        /// <summary>
        /// Parameter keys. Each constant is used once when reading in SetParameters and once when
        /// writing in GetParameters, so changing a key string here changes loading and saving
        /// together.
        /// </summary>
        private const string EnableNotification = "ENABLE_NOTIFICATION";
        private const string IncludeNonExistenDomains = "INCLUDE_NONEXISTEN_DOMAINS";
        private const string IncludeExternalNSDomains = "INCLUDE_EXTERNAL_NS_DOMAINS";
        private const string MailTo = "MAIL_TO";
        private const string DaysBefore = "DAYS_BEFORE";

        private const string EnableForcedLookupExpiredDomains = "ENABLE_FORCED_LOOKUP_EXPIRED_DOMAINS";

        private const string PostExpiryForcedLookupPeriodDays = "POST_EXPIRY_FORCED_LOOKUP_PERIOD_DAYS";

        private const string WebPortalURL = "WEB_PORTAL_URL";

        private const string IncludeEnabledDomainsWithIncorrectNameServers = "INCLUDE_ENABLED_DOMAINS_WITH_INCORRECT_NAMESERVERS";

        private const string IncludeDomainsWithIncorrectMxRecords = "INCLUDE_DOMAINS_WITH_INCORRECT_MX_RECORDS";

        /// <summary>
        /// The key that is read and written is this string value, which is worded differently from
        /// the constant's name.
        /// </summary>
        private const string EnableCwTicketsCreationForDomainsWithIncorrectNameServersParameter = "ENABLE_CW_TICKETS_FOR_DOMAINS_WITH_WRONG_NAMESRVRS";

        private const string ExcludeSubdomainsFromCwTicketCreation = "EXCLUDE_SUBDOMAINS_FROM_CW_TICKET_CREATION";
        private const string SkipAfterHours = "NOT_ESCALATE_AFTER_HOURS";
        private const string LogNsLookupDisabled = "LOG_NS_LOOKUP_DISABLED";
        
        public override bool AllowSetParrametersForNewSchedule { get; } = true;

        /// <summary>
        /// Working copies of the parameters. Each holds the value last loaded or last edited, and
        /// that value is what GetParameters sends back.
        /// </summary>
        private bool _enableNotification;
        private bool _includeNonExistenDomains;
        private bool _includeExternalNSDomains;
        private string _mailTo;
        private int _daysBefore;
        private bool _enableForcedLookupExpiredDomains;
        private int _postExpiryForcedLookupPeriodDays;
        private string _webPortalURL;
        private bool _includeEnabledDomainsWithIncorrectNameServers;
        private bool _includeDomainsWithIncorrectMxRecords;
        private bool _enableCwTicketsCreationForDomainsWithIncorrectNameServers;
        private bool _excludeSubdomainsFromCwTicketCreation;
        private bool _skipAfterHours;
        private bool _logNsLookupDisabled;

        /// <summary>
        /// Builds the form in code. Each helper uses six consecutive sequence numbers starting at
        /// the one passed in, and the separator markup after it takes the next number. For example,
        /// the first checkbox uses 0 to 5, its separator uses 6, and the second checkbox starts at
        /// 7. The numbers are literal per call site so Blazor's diff can match frames between
        /// renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            AddCheckBoxGroup(builder, 0, "EnableNotification", _enableNotification, value => _enableNotification = value);
            builder.AddMarkupContent(6, "\r\n\r\n");
            AddCheckBoxGroup(builder, 7, "IncludeNonExistenDomains", _includeNonExistenDomains, value => _includeNonExistenDomains = value);
            builder.AddMarkupContent(13, "\r\n\r\n");
            AddCheckBoxGroup(builder, 14, "IncludeExternalNSDomains", _includeExternalNSDomains, value => _includeExternalNSDomains = value);
            builder.AddMarkupContent(20, "\r\n\r\n");
            AddCheckBoxGroup(builder, 21, "IncludeEnabledDomainsWithIncorrectNameServers", _includeEnabledDomainsWithIncorrectNameServers, value => _includeEnabledDomainsWithIncorrectNameServers = value);
            builder.AddMarkupContent(27, "\r\n\r\n");
            // The callback assigns the new value to its field. The EventCallback targets this
            // component, so the component re-renders afterwards, which makes the next check show
            // or hide the dependent checkbox at once.
            AddCheckBoxGroup(builder, 28, "EnableCwTicketsCreationForDomainsWithIncorrectNameServers", _enableCwTicketsCreationForDomainsWithIncorrectNameServers, value => _enableCwTicketsCreationForDomainsWithIncorrectNameServers = value);

            // The subdomain-exclusion checkbox is drawn only while ticket creation is on. It has
            // its own range, 34 to 39, and the following group starts at 40 either way, so
            // toggling it does not shift the numbers of later inputs. Hiding it does not clear its
            // field.
            if (_enableCwTicketsCreationForDomainsWithIncorrectNameServers)
            {
                AddCheckBoxGroup(builder, 34, "ExcludeSubdomainsFromCwTicketCreation", _excludeSubdomainsFromCwTicketCreation, value => _excludeSubdomainsFromCwTicketCreation = value);
            }

            AddCheckBoxGroup(builder, 40, "IncludeDomainsWithIncorrectMxRecords", _includeDomainsWithIncorrectMxRecords, value => _includeDomainsWithIncorrectMxRecords = value);
            builder.AddMarkupContent(46, "\r\n\r\n");
            AddCheckBoxGroup(builder, 47, "LogNsLookupDisabled", _logNsLookupDisabled, value => _logNsLookupDisabled = value);
            builder.AddMarkupContent(53, "\r\n\r\n");
            // The recipient text is kept exactly as typed; nothing here splits or validates it.
            AddTextEditor(builder, 54, "MailTo", _mailTo, value => _mailTo = value);
            builder.AddMarkupContent(60, "\r\n\r\n");
            // The day count and the post-expiry period below are plain ints. The form places no
            // range limit on them, so zero or negative values pass straight through to
            // GetParameters.
            AddNumberEditor(builder, 61, "DaysBefore", _daysBefore, value => _daysBefore = value);
            builder.AddMarkupContent(67, "\r\n\r\n");
            AddCheckBoxGroup(builder, 68, "EnableForcedLookupExpiredDomains", _enableForcedLookupExpiredDomains, value => _enableForcedLookupExpiredDomains = value);
            builder.AddMarkupContent(74, "\r\n\r\n");
            AddNumberEditor(builder, 75, "PostExpiryForcedLookupPeriodDays", _postExpiryForcedLookupPeriodDays, value => _postExpiryForcedLookupPeriodDays = value);
            builder.AddMarkupContent(81, "\r\n\r\n");
            AddTextEditor(builder, 82, "WebPortalURL", _webPortalURL, value => _webPortalURL = value);
            builder.AddMarkupContent(88, "\r\n\r\n");
            AddCheckBoxGroup(builder, 89, "SkipAfterHours", _skipAfterHours, value => _skipAfterHours = value);
        }

        /// <summary>
        /// Wraps a localized CheckBox in a FormGroup, using sequence through sequence+5. The value
        /// is captured when the fragment is built, so the checkbox shows the field as of the
        /// current render. setValue is invoked through an EventCallback bound to this component.
        /// </summary>
        private void AddCheckBoxGroup(RenderTreeBuilder builder, int sequence, string labelKey, bool value, Action<bool> setValue)
        {
            builder.OpenComponent<FormGroup>(sequence);
            builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<CheckBox>(sequence + 2);
                // The label is looked up by labelKey, which matches the field's name rather than
                // the parameter key constant.
                childBuilder.AddComponentParameter(sequence + 3, "Label", LocalizationHelper.Localize(this, labelKey, null));
                childBuilder.AddComponentParameter(sequence + 4, "Checked", value);
                childBuilder.AddComponentParameter(sequence + 5, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setValue));
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Has the same six-number layout as AddCheckBoxGroup, except that the label is a parameter
        /// of EditorWithLabel itself and a string TextInput sits in its child content.
        /// </summary>
        private void AddTextEditor(RenderTreeBuilder builder, int sequence, string labelKey, string value, Action<string> setValue)
        {
            builder.OpenComponent<EditorWithLabel>(sequence);
            builder.AddComponentParameter(sequence + 1, "Label", LocalizationHelper.Localize(this, labelKey, null));
            builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<TextInput<string>>(sequence + 3);
                childBuilder.AddComponentParameter(sequence + 4, "Value", value);
                childBuilder.AddComponentParameter(sequence + 5, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The integer counterpart of AddTextEditor. It uses NumberInput&lt;int&gt;, so both the
        /// shown value and the callback argument are ints.
        /// </summary>
        private void AddNumberEditor(RenderTreeBuilder builder, int sequence, string labelKey, int value, Action<int> setValue)
        {
            builder.OpenComponent<EditorWithLabel>(sequence);
            builder.AddComponentParameter(sequence + 1, "Label", LocalizationHelper.Localize(this, labelKey, null));
            builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<NumberInput<int>>(sequence + 3);
                childBuilder.AddComponentParameter(sequence + 4, "Value", value);
                childBuilder.AddComponentParameter(sequence + 5, "ValueChanged", EventCallback.Factory.Create<int>(this, setValue));
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Loads a parameter set into the fields, then asks for a redraw so the inputs reflect it.
        /// </summary>
        public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
        {
            // The base handling runs before any key is read below.
            base.SetParameters(parameters);

            _enableNotification = SetBooleanParameter(EnableNotification);
            _includeNonExistenDomains = SetBooleanParameter(IncludeNonExistenDomains);
            _includeExternalNSDomains = SetBooleanParameter(IncludeExternalNSDomains);
            _mailTo = SetStringParameter(MailTo);
            _daysBefore = SetIntegerParameter(DaysBefore);
            _enableForcedLookupExpiredDomains = SetBooleanParameter(EnableForcedLookupExpiredDomains);
            _postExpiryForcedLookupPeriodDays = SetIntegerParameter(PostExpiryForcedLookupPeriodDays);
            _webPortalURL= SetStringParameter(WebPortalURL);
            _includeEnabledDomainsWithIncorrectNameServers = SetBooleanParameter(IncludeEnabledDomainsWithIncorrectNameServers);
            _includeDomainsWithIncorrectMxRecords = SetBooleanParameter(IncludeDomainsWithIncorrectMxRecords);
            _enableCwTicketsCreationForDomainsWithIncorrectNameServers = SetBooleanParameter(EnableCwTicketsCreationForDomainsWithIncorrectNameServersParameter);
            _excludeSubdomainsFromCwTicketCreation = SetBooleanParameter(ExcludeSubdomainsFromCwTicketCreation);
            _skipAfterHours = SetBooleanParameter(SkipAfterHours);
            _logNsLookupDisabled = SetBooleanParameter(LogNsLookupDisabled);
            
            // A null or empty URL falls back to the application's base address, so the form shows
            // the portal's own address instead of a blank box. Because GetParameters returns the
            // field, saving then stores that base address.
            if (string.IsNullOrEmpty(_webPortalURL))
            {
                _webPortalURL = Nav.BaseUri;
            }
            
            // This method is not part of Blazor's own parameter pipeline, so the component is told
            // explicitly to re-render with the loaded values.
            StateHasChanged();
        }

        /// <summary>
        /// Creates one parameter per field from the current values, 14 in all. This includes the
        /// subdomain exclusion even while its checkbox is hidden, so its last value is still saved.
        /// </summary>
        public override ScheduleTaskParameterInfoUi[] GetParameters()
        {
            ScheduleTaskParameterInfoUi enableNotification = GetParameter(_enableNotification, EnableNotification);
            ScheduleTaskParameterInfoUi includeNonExistenDomains = GetParameter(_includeNonExistenDomains, IncludeNonExistenDomains);
            ScheduleTaskParameterInfoUi includeExternalNSDomains = GetParameter(_includeExternalNSDomains, IncludeExternalNSDomains);
            ScheduleTaskParameterInfoUi mailTo = GetParameter(_mailTo, MailTo);
            ScheduleTaskParameterInfoUi daysBefore = GetParameter(_daysBefore, DaysBefore);
            ScheduleTaskParameterInfoUi enableForcedLookupExpiredDomains = GetParameter(_enableForcedLookupExpiredDomains, EnableForcedLookupExpiredDomains);
            ScheduleTaskParameterInfoUi postExpiryForcedLookupPeriodDays = GetParameter(_postExpiryForcedLookupPeriodDays, PostExpiryForcedLookupPeriodDays);
            ScheduleTaskParameterInfoUi webPortalUrl = GetParameter(_webPortalURL, WebPortalURL);
            ScheduleTaskParameterInfoUi includeEnabledDomainsWithIncorrectNameServers = GetParameter(_includeEnabledDomainsWithIncorrectNameServers, IncludeEnabledDomainsWithIncorrectNameServers);
            ScheduleTaskParameterInfoUi includeDomainsWithIncorrectMxRecords = GetParameter(_includeDomainsWithIncorrectMxRecords, IncludeDomainsWithIncorrectMxRecords);
            ScheduleTaskParameterInfoUi enableCwTicketsCreationForDomainsWithIncorrectNameServers = GetParameter(_enableCwTicketsCreationForDomainsWithIncorrectNameServers, EnableCwTicketsCreationForDomainsWithIncorrectNameServersParameter);
            ScheduleTaskParameterInfoUi excludeSubdomainsFromCwTicketCreation = GetParameter(_excludeSubdomainsFromCwTicketCreation, ExcludeSubdomainsFromCwTicketCreation);
            ScheduleTaskParameterInfoUi skipAfterHours = GetParameter(_skipAfterHours, SkipAfterHours);
            ScheduleTaskParameterInfoUi logNsLookupDisabled = GetParameter(_logNsLookupDisabled, LogNsLookupDisabled);
            
            // The array order differs from the declaration and read order: the MX-records entry
            // comes after the after-hours entry. Anything that relies on position sees this order.
            return new[]
            {
                enableNotification,
                includeNonExistenDomains,
                includeExternalNSDomains,
                mailTo,
                daysBefore,
                enableForcedLookupExpiredDomains,
                postExpiryForcedLookupPeriodDays,
                webPortalUrl,
                includeEnabledDomainsWithIncorrectNameServers,
                enableCwTicketsCreationForDomainsWithIncorrectNameServers,
                excludeSubdomainsFromCwTicketCreation,
                skipAfterHours,
                includeDomainsWithIncorrectMxRecords,
                logNsLookupDisabled,
            };
        }
    }
}
