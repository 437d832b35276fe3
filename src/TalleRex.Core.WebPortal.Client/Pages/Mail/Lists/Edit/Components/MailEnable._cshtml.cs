/*
 * Renders the edit form for one mail list's settings by building the Blazor render tree by hand. A
 * parent calls BindMailList to hand over the list object. Until that happens, the render shows a
 * spinner. Each field pairs a label wrapper, which gets a For expression naming the property, with
 * an inner input. That input receives the current value and a ValueChanged callback that assigns
 * the edit straight back into the object held in _mailList. The header and footer section is added
 * only when the list's Id is positive.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using FormControls = TalleRex.Core.WebPortal.Components.FormControls;
using FormGroups = TalleRex.Core.WebPortal.Components.FormGroups;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Lists.Edit.Components
{
    /// <summary>
    /// Implements IMailListEditControl, so the data reaches this component through the BindMailList
    /// call; this class declares no component parameters of its own.
    /// </summary>
    public class MailEnable : Pages.Mail.Components.MailEditControlBase,
        IMailListEditControl
    {
        /// <summary>
        /// Stays null until BindMailList runs, and null selects the spinner branch in
        /// BuildRenderTree. Every ValueChanged and CheckedChanged callback below assigns into this
        /// instance, so whoever passed it in can read the edited values from the same reference.
        /// </summary>
        private Dto.Mail.Lists.MailListUi _mailList;

        /// <summary>
        /// Stores the reference and asks for a re-render. It does no asynchronous work: awaiting
        /// Task.CompletedTask finishes at once. Passing null would put the component back into its
        /// spinner state on the next render.
        /// </summary>
        public async Task BindMailList(Dto.Mail.Lists.MailListUi mailList)
        {
            _mailList = mailList;
            // Assigning a field does not by itself re-render a component, so without this call the
            // form would stay on the spinner until some other event caused a render.
            StateHasChanged();

            await Task.CompletedTask;
        }

        /// <summary>
        /// The integer sequence numbers, 0 through 118, must stay constant and increasing within
        /// each builder, because the renderer matches frames between renders by them. A new control
        /// needs its own unique numbers placed in order, not reused ones. Nested RenderFragment
        /// lambdas write to their own builder (content or section), but this file still keeps the
        /// numbers unique across the whole method.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_mailList != null)
            {
                // Description is edited in a three-row text area inside a wide label wrapper. The
                // For lambda gives the wrapper the bound property, while Value and ValueChanged
                // carry the data itself.
                builder.OpenComponent<FormGroups.EditorWithLabelFor<string>>(0);
                builder.AddComponentParameter(1, "Class", "mail-form-field-wide");
                builder.AddComponentParameter(2, "For", (System.Linq.Expressions.Expression<System.Func<string>>)(() => _mailList.Description));
                builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenComponent<FormControls.TextAreaInput>(4);
                        content.AddComponentParameter(5, "Rows", (int?)3);
                        content.AddComponentParameter(6, "Value", _mailList.Description);
                        // The third argument to CreateInferredEventCallback only lets the compiler
                        // infer the value type. The lambda does the actual write. Because the
                        // receiver is this, invoking the callback also re-renders this component,
                        // so the text area then receives the new Description as its Value.
                        content.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this,
                            RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.Description = value, _mailList.Description)));
                        content.CloseComponent();
                    }));
                builder.CloseComponent();
                // Literal whitespace between form groups, kept so the rendered markup has the same
                // spacing between siblings as a hand-written template would.
                builder.AddMarkupContent(8, "\r\n    ");

                // ReplyToMode is a nullable enum, so the wrapper and callback are typed
                // ReplyToUi?, while the dropdown's generic argument is the non-nullable enum. An
                // unset list therefore shows no selection instead of the enum's default.
                builder.OpenComponent<FormGroups.EditorWithLabelFor<Dto.Mail.Lists.ReplyToUi?>>(9);
                builder.AddComponentParameter(10, "For", (System.Linq.Expressions.Expression<System.Func<Dto.Mail.Lists.ReplyToUi?>>)(() => _mailList.ReplyToMode));
                builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenComponent<FormControls.Dropdown.EnumDropdownSelector<Dto.Mail.Lists.ReplyToUi>>(12);
                        content.AddComponentParameter(13, "Class", "styled-as-input");
                        content.AddComponentParameter(14, "Value", _mailList.ReplyToMode);
                        content.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<Dto.Mail.Lists.ReplyToUi?>(this,
                            RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.ReplyToMode = value, _mailList.ReplyToMode)));
                        content.CloseComponent();
                    }));
                builder.CloseComponent();
                builder.AddMarkupContent(16, "\r\n    ");

                builder.OpenComponent<FormGroups.EditorWithLabelFor<Dto.Mail.Lists.PostingModeUi?>>(17);
                builder.AddComponentParameter(18, "For", (System.Linq.Expressions.Expression<System.Func<Dto.Mail.Lists.PostingModeUi?>>)(() => _mailList.PostingMode));
                builder.AddComponentParameter(19, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenComponent<FormControls.Dropdown.EnumDropdownSelector<Dto.Mail.Lists.PostingModeUi>>(20);
                        content.AddComponentParameter(21, "Class", "styled-as-input");
                        // Removes PostingModeUi.Invalid from the choices, so a user cannot pick it
                        // here. The ReplyTo and Prefix dropdowns pass no exclusion list. A value
                        // of Invalid already on the object is still passed in as Value below.
                        content.AddComponentParameter(22, "ExcludeArray", new[] { Dto.Mail.Lists.PostingModeUi.Invalid });
                        content.AddComponentParameter(23, "Value", _mailList.PostingMode);
                        content.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<Dto.Mail.Lists.PostingModeUi?>(this,
                            RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.PostingMode = value, _mailList.PostingMode)));
                        content.CloseComponent();
                    }));
                builder.CloseComponent();
                builder.AddMarkupContent(25, "\r\n    ");

                builder.OpenComponent<FormGroups.EditorWithLabelFor<Dto.Mail.Lists.PrefixOptionUi?>>(26);
                builder.AddComponentParameter(27, "For", (System.Linq.Expressions.Expression<System.Func<Dto.Mail.Lists.PrefixOptionUi?>>)(() => _mailList.PrefixOption));
                builder.AddComponentParameter(28, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenComponent<FormControls.Dropdown.EnumDropdownSelector<Dto.Mail.Lists.PrefixOptionUi>>(29);
                        content.AddComponentParameter(30, "Class", "styled-as-input");
                        content.AddComponentParameter(31, "Value", _mailList.PrefixOption);
                        content.AddComponentParameter(32, "ValueChanged", EventCallback.Factory.Create<Dto.Mail.Lists.PrefixOptionUi?>(this,
                            RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.PrefixOption = value, _mailList.PrefixOption)));
                        content.CloseComponent();
                    }));
                builder.CloseComponent();
                builder.AddMarkupContent(33, "\r\n    ");

                // SubjectPrefix and ModeratorAddress use single-line text inputs, while
                // Description and the header and footer fields use text areas. Each stores its
                // value the same way through ValueChanged.
                builder.OpenComponent<FormGroups.EditorWithLabelFor<string>>(34);
                builder.AddComponentParameter(35, "For", (System.Linq.Expressions.Expression<System.Func<string>>)(() => _mailList.SubjectPrefix));
                builder.AddComponentParameter(36, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenComponent<FormControls.TextInput.TextInput<string>>(37);
                        content.AddComponentParameter(38, "Value", _mailList.SubjectPrefix);
                        content.AddComponentParameter(39, "ValueChanged", EventCallback.Factory.Create<string>(this,
                                RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.SubjectPrefix = value, _mailList.SubjectPrefix)));
                        content.CloseComponent();
                    }));
                builder.CloseComponent();
                builder.AddMarkupContent(40, "\r\n    ");

                builder.OpenComponent<FormGroups.EditorWithLabelFor<string>>(41);
                builder.AddComponentParameter(42, "For", (System.Linq.Expressions.Expression<System.Func<string>>)(() => _mailList.ModeratorAddress));
                builder.AddComponentParameter(43, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenComponent<FormControls.TextInput.TextInput<string>>(44);
                        content.AddComponentParameter(45, "Value", _mailList.ModeratorAddress);
                        content.AddComponentParameter(46, "ValueChanged", EventCallback.Factory.Create<string>(this,
                                RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.ModeratorAddress = value, _mailList.ModeratorAddress)));
                        content.CloseComponent();
                    }));
                builder.CloseComponent();
                builder.AddMarkupContent(47, "\r\n    ");

                // Moderated uses the checkbox group's Checked/CheckedChanged pair instead of
                // Value/ValueChanged, and it has no inner ChildContent input.
                builder.OpenComponent<FormGroups.CheckBoxFor<bool>>(48);
                builder.AddComponentParameter(49, "Class", "mail-form-check-aside");
                builder.AddComponentParameter(50, "For", (System.Linq.Expressions.Expression<System.Func<bool>>)(() => _mailList.Moderated));
                builder.AddComponentParameter(51, "Checked", _mailList.Moderated);
                builder.AddComponentParameter(52, "CheckedChanged", EventCallback.Factory.Create<bool>(this,
                        RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.Moderated = value, _mailList.Moderated)));
                builder.CloseComponent();
                builder.AddMarkupContent(53, "\r\n    ");

                // The secret input is bound two ways at once: Password through Value/ValueChanged
                // and UseExistingPassword through UseExisting/UseExistingChanged. ShowUseExisting
                // is true only when Id is positive. For example, Id 0 hides that option, and Id 12
                // shows it.
                builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.SecretInputFor>(54);
                builder.AddComponentParameter(55, "ShowUseExisting", _mailList.Id > 0);
                builder.AddComponentParameter(56, "For", (System.Linq.Expressions.Expression<System.Func<string>>)(() => _mailList.Password));
                builder.AddComponentParameter(57, "Value", _mailList.Password);
                builder.AddComponentParameter(58, "ValueChanged", EventCallback.Factory.Create<string>(this,
                    RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.Password = value, _mailList.Password)));
                builder.AddComponentParameter(59, "UseExisting", _mailList.UseExistingPassword);
                builder.AddComponentParameter(60, "UseExistingChanged", EventCallback.Factory.Create<bool>(this,
                    RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.UseExistingPassword = value, _mailList.UseExistingPassword)));
                builder.CloseComponent();
                builder.AddMarkupContent(61, "\r\n    ");

                // Members is edited as a whole string array. EmailsChanged replaces the array
                // reference on the object instead of changing its elements here.
                builder.OpenComponent<Pages.Mail.Components.EmailsList>(62);
                builder.AddComponentParameter(63, "Class", "mail-form-field-wide");
                builder.AddComponentParameter(64, "For", (System.Linq.Expressions.Expression<System.Func<string[]>>)(() => _mailList.Members));
                builder.AddComponentParameter(65, "Emails", _mailList.Members);
                builder.AddComponentParameter(66, "EmailsChanged", EventCallback.Factory.Create<string[]>(this,
                    RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.Members = value, _mailList.Members)));
                builder.CloseComponent();

                // The header and footer section is skipped when Id is zero or negative. Its six
                // properties are then neither shown nor changed by this form, and they keep
                // whatever values the bound object already had.
                if (_mailList.Id > 0)
                {
                    builder.OpenComponent<Pages.Mail.Components.MailFormSection>(67);
                    // The section title is a localized string looked up by key for this component
                    // type, not literal text.
                    builder.AddComponentParameter(68, "Title",
                        TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<MailEnable>(this, "HeaderAndFooterSection"));
                    // The section's content is a nested fragment built on the section builder. Its
                    // controls take sequence numbers 70 through 116, which continue after the
                    // 62–69 used by the surrounding frames.
                    builder.AddAttribute(69, "ChildContent", (RenderFragment)(section =>
                    {
                        // AttachHeader is a wide checkbox followed by two seven-row text areas for
                        // the plain-text and HTML header bodies. The footer block below repeats
                        // the same pattern for AttachFooter, TextFooter and HtmlFooter.
                        section.OpenComponent<FormGroups.CheckBoxFor<bool>>(70);
                        section.AddComponentParameter(71, "Class", "mail-form-field-wide mail-form-check");
                        section.AddComponentParameter(72, "For", (System.Linq.Expressions.Expression<System.Func<bool>>)(() => _mailList.AttachHeader));
                        section.AddComponentParameter(73, "Checked", _mailList.AttachHeader);
                        section.AddComponentParameter(74, "CheckedChanged", EventCallback.Factory.Create<bool>(this,
                                RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.AttachHeader = value, _mailList.AttachHeader)));
                        section.CloseComponent();
                        section.AddMarkupContent(75, "\r\n            ");

                        section.OpenComponent<FormGroups.EditorWithLabelFor<string>>(76);
                        section.AddComponentParameter(77, "Class", "mail-form-field-wide");
                        section.AddComponentParameter(78, "For", (System.Linq.Expressions.Expression<System.Func<string>>)(() => _mailList.TextHeader));
                        section.AddComponentParameter(79, "ChildContent", (RenderFragment)(content =>
                            {
                                content.OpenComponent<FormControls.TextAreaInput>(80);
                                content.AddComponentParameter(81, "Rows", (int?)7);
                                content.AddComponentParameter(82, "Value", _mailList.TextHeader);
                                // Same write-back pattern as the fields above: the new text is
                                // assigned to TextHeader on the bound object, and the component
                                // re-renders with it.
                                content.AddComponentParameter(83, "ValueChanged", EventCallback.Factory.Create<string>(this,
                                    RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.TextHeader = value, _mailList.TextHeader)));
                                content.CloseComponent();
                            }));
                        section.CloseComponent();
                        section.AddMarkupContent(84, "\r\n            ");

                        section.OpenComponent<FormGroups.EditorWithLabelFor<string>>(85);
                        section.AddComponentParameter(86, "Class", "mail-form-field-wide");
                        section.AddComponentParameter(87, "For", (System.Linq.Expressions.Expression<System.Func<string>>)(() => _mailList.HtmlHeader));
                        section.AddComponentParameter(88, "ChildContent", (RenderFragment)(content =>
                            {
                                content.OpenComponent<FormControls.TextAreaInput>(89);
                                content.AddComponentParameter(90, "Rows", (int?)7);
                                content.AddComponentParameter(91, "Value", _mailList.HtmlHeader);
                                content.AddComponentParameter(92, "ValueChanged", EventCallback.Factory.Create<string>(this,
                                    RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.HtmlHeader = value, _mailList.HtmlHeader)));
                                content.CloseComponent();
                            }));
                        section.CloseComponent();
                        section.AddMarkupContent(93, "\r\n            ");

                        // The footer checkbox and its two text areas use sequence numbers 94
                        // through 116, carrying on after the header block's 70 through 92.
                        section.OpenComponent<FormGroups.CheckBoxFor<bool>>(94);
                        section.AddComponentParameter(95, "Class", "mail-form-field-wide mail-form-check");
                        section.AddComponentParameter(96, "For", (System.Linq.Expressions.Expression<System.Func<bool>>)(() => _mailList.AttachFooter));
                        section.AddComponentParameter(97, "Checked", _mailList.AttachFooter);
                        section.AddComponentParameter(98, "CheckedChanged", EventCallback.Factory.Create<bool>(this,
                                RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.AttachFooter = value, _mailList.AttachFooter)));
                        section.CloseComponent();
                        section.AddMarkupContent(99, "\r\n            ");

                        section.OpenComponent<FormGroups.EditorWithLabelFor<string>>(100);
                        section.AddComponentParameter(101, "Class", "mail-form-field-wide");
                        section.AddComponentParameter(102, "For", (System.Linq.Expressions.Expression<System.Func<string>>)(() => _mailList.TextFooter));
                        section.AddComponentParameter(103, "ChildContent", (RenderFragment)(content =>
                            {
                                content.OpenComponent<FormControls.TextAreaInput>(104);
                                content.AddComponentParameter(105, "Rows", (int?)7);
                                content.AddComponentParameter(106, "Value", _mailList.TextFooter);
                                content.AddComponentParameter(107, "ValueChanged", EventCallback.Factory.Create<string>(this,
                                    RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.TextFooter = value, _mailList.TextFooter)));
                                content.CloseComponent();
                            }));
                        section.CloseComponent();
                        section.AddMarkupContent(108, "\r\n            ");

                        section.OpenComponent<FormGroups.EditorWithLabelFor<string>>(109);
                        section.AddComponentParameter(110, "Class", "mail-form-field-wide");
                        section.AddComponentParameter(111, "For", (System.Linq.Expressions.Expression<System.Func<string>>)(() => _mailList.HtmlFooter));
                        section.AddComponentParameter(112, "ChildContent", (RenderFragment)(content =>
                            {
                                content.OpenComponent<FormControls.TextAreaInput>(113);
                                content.AddComponentParameter(114, "Rows", (int?)7);
                                content.AddComponentParameter(115, "Value", _mailList.HtmlFooter);
                                content.AddComponentParameter(116, "ValueChanged", EventCallback.Factory.Create<string>(this,
                                    RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.HtmlFooter = value, _mailList.HtmlFooter)));
                                content.CloseComponent();
                            }));
                        section.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
            }
            else
            {
                // Shown while no list has been bound. It takes numbers 117 and 118, after the
                // form's highest, so the two branches never share a sequence number.
                builder.OpenComponent<FormControls.Spinner>(117);
                builder.AddComponentParameter(118, "DisplayLabel", true);
                builder.CloseComponent();
            }
        }
    }
}
