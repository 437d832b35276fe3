using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using FormControls = TalleRex.Core.WebPortal.Components.FormControls;
using TypeInference = __Blazor.TalleRex.Core.WebPortal.Client.Pages.Mail.Lists.Edit.Components.MailEnable.TypeInference;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Lists.Edit.Components
{
    /// <summary>
    /// Edit control for a mailing list's settings. It shows a spinner until BindMailList supplies a
    /// list, then renders the fields. Every editor writes straight back into that bound object, so
    /// the caller sees the user's edits on the same instance without copying anything back.
    /// </summary>
    public class MailEnable : Pages.Mail.Components.MailEditControlBase,
        IMailListEditControl
    {
        /// <summary>
        /// Null until BindMailList runs. BuildRenderTree branches on this to choose between the
        /// form and the spinner.
        /// </summary>
        private Dto.Mail.Lists.MailListUi _mailList;

        /// <summary>
        /// Stores the list and asks for a re-render, so the form replaces the spinner. Passing null
        /// brings the spinner back. Nothing here is asynchronous; the awaited completed task only
        /// fits the async interface shape.
        /// </summary>
        public async Task BindMailList(Dto.Mail.Lists.MailListUi mailList)
        {
            _mailList = mailList;
            // Without this request the form would not appear until some other event caused a
            // re-render.
            StateHasChanged();

            await Task.CompletedTask;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The lambdas below dereference _mailList on every render and on every value change.
            // This guard keeps them from running before a list is bound.
            if (_mailList != null)
            {
                // The numeric arguments are render-tree sequence numbers. Blazor diffs by these,
                // so each one must stay unique and fixed for its position across renders. When
                // inserting a field, renumber the following ones rather than reusing a number.
                TypeInference.CreateEditorWithLabelFor_0<string>(builder, 0, 1, "mail-form-field-wide", 2,
                    () => _mailList.Description, 3, content =>
                    {
                        content.OpenComponent<FormControls.TextAreaInput>(4);
                        // The description gets a short three-row box. The header and footer texts
                        // below use seven rows.
                        content.AddComponentParameter(5, "Rows", (int?)3);
                        content.AddComponentParameter(6, "Value", _mailList.Description);
                        content.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this,
                            RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.Description = value, _mailList.Description)));
                        content.CloseComponent();
                    });
                builder.AddMarkupContent(8, "\r\n    ");

                // The value is nullable, so an unset reply-to mode is passed through as it is and
                // not forced to a default.
                TypeInference.CreateEditorWithLabelFor_1<Dto.Mail.Lists.ReplyToUi?>(builder, 9, 10,
                    () => _mailList.ReplyToMode, 11, content =>
                    {
                        content.OpenComponent<FormControls.Dropdown.EnumDropdownSelector<Dto.Mail.Lists.ReplyToUi>>(12);
                        content.AddComponentParameter(13, "Class", "styled-as-input");
                        content.AddComponentParameter(14, "Value", _mailList.ReplyToMode);
                        content.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<Dto.Mail.Lists.ReplyToUi?>(this,
                            RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.ReplyToMode = value, _mailList.ReplyToMode)));
                        content.CloseComponent();
                    });
                builder.AddMarkupContent(16, "\r\n    ");

                TypeInference.CreateEditorWithLabelFor_2<Dto.Mail.Lists.PostingModeUi?>(builder, 17, 18,
                    () => _mailList.PostingMode, 19, content =>
                    {
                        content.OpenComponent<FormControls.Dropdown.EnumDropdownSelector<Dto.Mail.Lists.PostingModeUi>>(20);
                        content.AddComponentParameter(21, "Class", "styled-as-input");
                        // Invalid is hidden from the choices, so the user cannot pick it. A list
                        // that already holds Invalid still passes that value through unchanged.
                        content.AddComponentParameter(22, "ExcludeArray", new[] { Dto.Mail.Lists.PostingModeUi.Invalid });
                        content.AddComponentParameter(23, "Value", _mailList.PostingMode);
                        content.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<Dto.Mail.Lists.PostingModeUi?>(this,
                            RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.PostingMode = value, _mailList.PostingMode)));
                        content.CloseComponent();
                    });
                builder.AddMarkupContent(25, "\r\n    ");

                TypeInference.CreateEditorWithLabelFor_3<Dto.Mail.Lists.PrefixOptionUi?>(builder, 26, 27,
                    () => _mailList.PrefixOption, 28, content =>
                    {
                        content.OpenComponent<FormControls.Dropdown.EnumDropdownSelector<Dto.Mail.Lists.PrefixOptionUi>>(29);
                        content.AddComponentParameter(30, "Class", "styled-as-input");
                        content.AddComponentParameter(31, "Value", _mailList.PrefixOption);
                        content.AddComponentParameter(32, "ValueChanged", EventCallback.Factory.Create<Dto.Mail.Lists.PrefixOptionUi?>(this,
                            RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.PrefixOption = value, _mailList.PrefixOption)));
                        content.CloseComponent();
                    });
                builder.AddMarkupContent(33, "\r\n    ");

                // The subject prefix and the moderator address are plain single-line text inputs
                // with no formatting applied here.
                TypeInference.CreateEditorWithLabelFor_4<string>(builder, 34, 35,
                    () => _mailList.SubjectPrefix, 36, content =>
                    {
                        TypeInference.CreateTextInput_5<string>(content, 37, 38, _mailList.SubjectPrefix, 39,
                            EventCallback.Factory.Create<string>(this,
                                RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.SubjectPrefix = value, _mailList.SubjectPrefix)));
                    });
                builder.AddMarkupContent(40, "\r\n    ");

                TypeInference.CreateEditorWithLabelFor_6<string>(builder, 41, 42,
                    () => _mailList.ModeratorAddress, 43, content =>
                    {
                        TypeInference.CreateTextInput_7<string>(content, 44, 45, _mailList.ModeratorAddress, 46,
                            EventCallback.Factory.Create<string>(this,
                                RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.ModeratorAddress = value, _mailList.ModeratorAddress)));
                    });
                builder.AddMarkupContent(47, "\r\n    ");

                // The moderated flag sits beside the preceding fields ("check-aside") rather than
                // in its own wide row.
                TypeInference.CreateCheckBoxFor_8<bool>(builder, 48, 49, "mail-form-check-aside", 50,
                    () => _mailList.Moderated, 51, _mailList.Moderated, 52,
                    EventCallback.Factory.Create<bool>(this,
                        RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.Moderated = value, _mailList.Moderated)));
                builder.AddMarkupContent(53, "\r\n    ");

                // Password entry. The option to keep the existing password is offered only when Id
                // > 0, i.e. for a list that has already been saved. A new list must take a typed
                // password, or leave the field empty.
                builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.SecretInputFor>(54);
                // Id > 0 is the test for "already saved" here and in the header/footer section
                // further down. Changing how saved lists are identified means changing both
                // places.
                builder.AddComponentParameter(55, "ShowUseExisting", _mailList.Id > 0);
                builder.AddComponentParameter(56, "For", (System.Linq.Expressions.Expression<System.Func<string>>)(() => _mailList.Password));
                builder.AddComponentParameter(57, "Value", _mailList.Password);
                builder.AddComponentParameter(58, "ValueChanged", EventCallback.Factory.Create<string>(this,
                    RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.Password = value, _mailList.Password)));
                // UseExisting and Password are bound separately. Both values reach the bound list,
                // whichever one the user ends up relying on.
                builder.AddComponentParameter(59, "UseExisting", _mailList.UseExistingPassword);
                builder.AddComponentParameter(60, "UseExistingChanged", EventCallback.Factory.Create<bool>(this,
                    RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.UseExistingPassword = value, _mailList.UseExistingPassword)));
                builder.CloseComponent();
                builder.AddMarkupContent(61, "\r\n    ");

                // The member addresses are edited as an array. EmailsChanged replaces the whole
                // array on the list rather than changing it element by element.
                builder.OpenComponent<Pages.Mail.Components.EmailsList>(62);
                builder.AddComponentParameter(63, "Class", "mail-form-field-wide");
                builder.AddComponentParameter(64, "For", (System.Linq.Expressions.Expression<System.Func<string[]>>)(() => _mailList.Members));
                builder.AddComponentParameter(65, "Emails", _mailList.Members);
                builder.AddComponentParameter(66, "EmailsChanged", EventCallback.Factory.Create<string[]>(this,
                    RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.Members = value, _mailList.Members)));
                builder.CloseComponent();

                // Header and footer texts are only editable for saved lists (Id > 0). For a new
                // list the section is not rendered at all, so these properties keep whatever
                // values the list arrived with.
                if (_mailList.Id > 0)
                {
                    builder.OpenComponent<Pages.Mail.Components.MailFormSection>(67);
                    // The section title is localised through the resources for MailEnable, keyed
                    // by "HeaderAndFooterSection".
                    builder.AddComponentParameter(68, "Title",
                        TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<MailEnable>(this, "HeaderAndFooterSection"));
                    builder.AddAttribute(69, "ChildContent", (RenderFragment)(section =>
                    {
                        // Each attach flag is a separate checkbox from its text and HTML bodies.
                        // The bodies stay editable whether or not the flag is set.
                        TypeInference.CreateCheckBoxFor_9<bool>(section, 70, 71, "mail-form-field-wide mail-form-check", 72,
                            () => _mailList.AttachHeader, 73, _mailList.AttachHeader, 74,
                            EventCallback.Factory.Create<bool>(this,
                                RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.AttachHeader = value, _mailList.AttachHeader)));
                        section.AddMarkupContent(75, "\r\n            ");

                        TypeInference.CreateEditorWithLabelFor_10<string>(section, 76, 77, "mail-form-field-wide", 78,
                            () => _mailList.TextHeader, 79, content =>
                            {
                                content.OpenComponent<FormControls.TextAreaInput>(80);
                                content.AddComponentParameter(81, "Rows", (int?)7);
                                content.AddComponentParameter(82, "Value", _mailList.TextHeader);
                                content.AddComponentParameter(83, "ValueChanged", EventCallback.Factory.Create<string>(this,
                                    RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.TextHeader = value, _mailList.TextHeader)));
                                content.CloseComponent();
                            });
                        section.AddMarkupContent(84, "\r\n            ");

                        TypeInference.CreateEditorWithLabelFor_11<string>(section, 85, 86, "mail-form-field-wide", 87,
                            () => _mailList.HtmlHeader, 88, content =>
                            {
                                content.OpenComponent<FormControls.TextAreaInput>(89);
                                content.AddComponentParameter(90, "Rows", (int?)7);
                                content.AddComponentParameter(91, "Value", _mailList.HtmlHeader);
                                content.AddComponentParameter(92, "ValueChanged", EventCallback.Factory.Create<string>(this,
                                    RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.HtmlHeader = value, _mailList.HtmlHeader)));
                                content.CloseComponent();
                            });
                        section.AddMarkupContent(93, "\r\n            ");

                        TypeInference.CreateCheckBoxFor_12<bool>(section, 94, 95, "mail-form-field-wide mail-form-check", 96,
                            () => _mailList.AttachFooter, 97, _mailList.AttachFooter, 98,
                            EventCallback.Factory.Create<bool>(this,
                                RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.AttachFooter = value, _mailList.AttachFooter)));
                        section.AddMarkupContent(99, "\r\n            ");

                        TypeInference.CreateEditorWithLabelFor_13<string>(section, 100, 101, "mail-form-field-wide", 102,
                            () => _mailList.TextFooter, 103, content =>
                            {
                                content.OpenComponent<FormControls.TextAreaInput>(104);
                                content.AddComponentParameter(105, "Rows", (int?)7);
                                content.AddComponentParameter(106, "Value", _mailList.TextFooter);
                                content.AddComponentParameter(107, "ValueChanged", EventCallback.Factory.Create<string>(this,
                                    RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.TextFooter = value, _mailList.TextFooter)));
                                content.CloseComponent();
                            });
                        section.AddMarkupContent(108, "\r\n            ");

                        TypeInference.CreateEditorWithLabelFor_14<string>(section, 109, 110, "mail-form-field-wide", 111,
                            () => _mailList.HtmlFooter, 112, content =>
                            {
                                content.OpenComponent<FormControls.TextAreaInput>(113);
                                content.AddComponentParameter(114, "Rows", (int?)7);
                                content.AddComponentParameter(115, "Value", _mailList.HtmlFooter);
                                content.AddComponentParameter(116, "ValueChanged", EventCallback.Factory.Create<string>(this,
                                    RuntimeHelpers.CreateInferredEventCallback(this, value => _mailList.HtmlFooter = value, _mailList.HtmlFooter)));
                                content.CloseComponent();
                            });
                    }));
                    builder.CloseComponent();
                }
            }
            else
            {
                // Placeholder shown while _mailList is null. Its sequence numbers (117 and 118)
                // follow on from those used by the form, so the two branches never share numbers.
                builder.OpenComponent<FormControls.Spinner>(117);
                builder.AddComponentParameter(118, "DisplayLabel", true);
                builder.CloseComponent();
            }
        }
    }
}
