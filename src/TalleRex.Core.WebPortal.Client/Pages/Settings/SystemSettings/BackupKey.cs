/*
 * Renders an authorized settings page with three collapsible panels for backing up, restoring and
 * resetting a database master key, each action calling the injected
 * ISystemSettingsBackupKeyController, plus a button that navigates away. Every input is two-way
 * bound to one shared BackupKeyModel instance, and each panel's button calls a private async
 * handler that reads only that panel's Model properties. Each handler raises its own busy flag and
 * re-renders so its button gets IsLoading. It then awaits the controller call, shows a success or
 * error toast through the JS runtime, and finally clears the flag and re-renders. All visible text
 * comes from the injected localizer, looked up by the keys shown.
 */
#pragma warning disable 1591

using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Shared.Url;
using Consts = TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SystemSettings
{
    /// <summary>
    /// Marks the page as needing an authorized user for Blazor's authorization-aware routing. The
    /// Route template is the address this component answers, and Layout wraps it in MainLayout.
    /// </summary>
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/settings/system-settings/backup-encryption")]
    public class BackupKey : ComponentBase
    {
        /// <summary>
        /// Builds the page's render tree. The integer first argument of every builder call is a
        /// sequence number that Blazor's diffing uses to match frames between renders, so each must
        /// stay unique within this method and tied to its place. When adding markup, use new
        /// numbers rather than reusing or renumbering, and keep every Open call paired with its
        /// Close call or the frame tree is malformed.
        /// </summary>
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The outer container gets two Control values: SystemSettings_Backup as the page's own
            // Control, and SystemSettings_Index as AccessControl with Read access. How they gate
            // or label the page is decided inside PageContainerExt.
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Shared.FormGroups.PageContainerExt>(0);
            __builder.AddComponentParameter(1, "Control", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Shared.Consts.Control>(global::TalleRex.Core.WebPortal.Shared.Consts.Control.SystemSettings_Backup));
            __builder.AddComponentParameter(2, "ContainerClass", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("container-fluid"));
            __builder.AddComponentParameter(3, "AccessControl", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Shared.Consts.Control>(global::TalleRex.Core.WebPortal.Shared.Consts.Control.SystemSettings_Index));
            __builder.AddComponentParameter(4, "Access", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.AuthAccessType?>(global::TalleRex.Core.WebPortal.Components.AuthAccessType.Read));
            // ChildContent is a lambda evaluated each time the container renders, so the Model
            // values and busy flags it reads are current on every render.
            __builder.AddAttribute(5, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(6);
                // EditForm receives the same Model instance, typed as object, that every input
                // below binds to. It is created once and never replaced, so entered values persist
                // across actions and are not cleared after a success.
                __builder2.AddComponentParameter(7, "Model", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(Model));
                // EditForm hands an EditContext in as context, which this body does not use. No
                // submit callback is wired, because each action runs from its own button's
                // OnClick.
                __builder2.AddAttribute(8, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<global::Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder3) => {
                    // First panel, backup: two notes, a file name field, a password field and the
                    // button that runs Backup.
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.CollapsedPanel>(9);
                    __builder3.AddComponentParameter(10, "BodyClass", "w-card-body ml-auto mr-auto");
                    __builder3.AddAttribute(11, "Header", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddContent(12, L["BackupKey"]);
                    }));
                    __builder3.AddAttribute(13, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(14);
                        // EditorWithLabel without a For only shows a localized note. The first
                        // note in each panel gets mb-2 for spacing below it.
                        __builder4.AddComponentParameter(15, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(L["BackupKeyNote1"]));
                        __builder4.AddComponentParameter(16, "Class", "mb-2");
                        __builder4.CloseComponent();
                        // These whitespace strings only add text nodes between components and
                        // carry no behaviour.
                        __builder4.AddMarkupContent(17, "\r\n                ");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(18);
                        __builder4.AddComponentParameter(19, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(L["BackupKeyNote2"]));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(20, "\r\n                ");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<string>>(21);
                        // For passes the property as an expression rather than its value, so
                        // EditorWithLabelFor receives which Model member the field belongs to. It
                        // must name the same property that the inner input writes to.
                        __builder4.AddComponentParameter(22, "For", (global::System.Linq.Expressions.Expression<global::System.Func<global::System.String>>)(() => Model.BackupFileName));
                        __builder4.AddAttribute(23, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(24);
                            __builder5.AddComponentParameter(25, "Value", Model.BackupFileName);
                            // Value plus ValueChanged form a two-way binding: the inferred
                            // callback assigns the typed text into Model.BackupFileName. Because
                            // the callback is created with this page as its receiver, each change
                            // also re-renders the page.
                            __builder5.AddComponentParameter(26, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.BackupFileName = __value, Model.BackupFileName)));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(27, "\r\n                ");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<string>>(28);
                        __builder4.AddComponentParameter(29, "For", (global::System.Linq.Expressions.Expression<global::System.Func<global::System.String>>)(() => Model.BackupPassword));
                        __builder4.AddAttribute(30, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // The backup password uses PasswordBlock instead of TextInput, bound
                            // through the same Value/ValueChanged pair, with the values
                            // type-checked as string and EventCallback<string>.
                            __builder5.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.PasswordBlock>(31);
                            __builder5.AddComponentParameter(32, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Model.BackupPassword));
                            __builder5.AddComponentParameter(33, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.BackupPassword = __value, Model.BackupPassword))));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(34, "\r\n                ");
                        __builder4.OpenElement(35, "div");
                        __builder4.AddAttribute(36, "class", "w-100");
                        // ButtonType.Button makes the click call only OnClick, not a form submit.
                        // EventCallback.Factory wraps Backup so the renderer awaits the returned
                        // Task.
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(37);
                        __builder4.AddComponentParameter(38, "Type", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType.Button));
                        __builder4.AddComponentParameter(39, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Primary));
                        __builder4.AddComponentParameter(40, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, Backup)));
                        // IsLoading reads _backuping at render time, which is why Backup calls
                        // StateHasChanged right after each change to it.
                        __builder4.AddComponentParameter(41, "IsLoading", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_backuping));
                        __builder4.AddAttribute(42, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // AddContent renders the LocalizedString's text. When a key has no
                            // resource entry, IStringLocalizer returns the key itself, so a
                            // sentence-like key such as this one also serves as the displayed
                            // fallback text.
                            __builder5.AddContent(43, L["Backup Database Master Key"]);
                        }));
                        __builder4.CloseComponent();
                        __builder4.CloseElement();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(44, "\r\n        ");
                    // Second panel, restore, holds two separate actions: restoring with a single
                    // password, and restoring from a key file using a decryption password and a
                    // recovery password.
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.CollapsedPanel>(45);
                    __builder3.AddComponentParameter(46, "BodyClass", "w-card-body ml-auto mr-auto");
                    __builder3.AddAttribute(47, "Header", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddContent(48, L["Restore"]);
                    }));
                    __builder3.AddAttribute(49, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(50);
                        __builder4.AddComponentParameter(51, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(L["RestoreNote1"]));
                        __builder4.AddComponentParameter(52, "Class", "mb-2");
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(53, "\r\n            ");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(54);
                        __builder4.AddComponentParameter(55, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(L["RestoreNote2"]));
                        // RestoreNote2 and RestoreNote3 are both bold, and each heads one of the
                        // two restore actions in this panel.
                        __builder4.AddComponentParameter(56, "Class", "font-weight-bold");
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(57, "\r\n            ");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<string>>(58);
                        // Here the lambda reads the Model property RestoreWithPassword. The
                        // OnClick further down refers to this page's method of the same name,
                        // which is a different member.
                        __builder4.AddComponentParameter(59, "For", (global::System.Linq.Expressions.Expression<global::System.Func<global::System.String>>)(() => Model.RestoreWithPassword));
                        __builder4.AddAttribute(60, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(61);
                            // Type selects the TextInput variant: Password for this field, Text
                            // for the key file name below.
                            __builder5.AddComponentParameter(62, "Type", global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInputType.Password);
                            __builder5.AddComponentParameter(63, "Value", Model.RestoreWithPassword);
                            __builder5.AddComponentParameter(64, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.RestoreWithPassword = __value, Model.RestoreWithPassword)));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(65, "\r\n            ");
                        __builder4.OpenElement(66, "div");
                        // mb-4 on this wrapper, unlike the plain w-100 on the others, separates
                        // this button from the key-file restore fields that follow in the same
                        // panel.
                        __builder4.AddAttribute(67, "class", "w-100 mb-4");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(68);
                        __builder4.AddComponentParameter(69, "Type", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType.Button));
                        __builder4.AddComponentParameter(70, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Primary));
                        // Method group RestoreWithPassword, the handler, not the Model property of
                        // the same name.
                        __builder4.AddComponentParameter(71, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, RestoreWithPassword)));
                        __builder4.AddComponentParameter(72, "IsLoading", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_restoringWithPassword));
                        __builder4.AddAttribute(73, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddContent(74, L["Restore"]);
                        }));
                        __builder4.CloseComponent();
                        __builder4.CloseElement();
                        __builder4.AddMarkupContent(75, "\r\n            ");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(76);
                        __builder4.AddComponentParameter(77, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(L["RestoreNote3"]));
                        __builder4.AddComponentParameter(78, "Class", "font-weight-bold");
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(79, "\r\n            ");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<string>>(80);
                        __builder4.AddComponentParameter(81, "For", (global::System.Linq.Expressions.Expression<global::System.Func<global::System.String>>)(() => Model.RestoreKeyFileName));
                        __builder4.AddAttribute(82, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(83);
                            __builder5.AddComponentParameter(84, "Type", global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInputType.Text);
                            __builder5.AddComponentParameter(85, "Value", Model.RestoreKeyFileName);
                            __builder5.AddComponentParameter(86, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.RestoreKeyFileName = __value, Model.RestoreKeyFileName)));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(87, "\r\n            ");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<string>>(88);
                        // The decryption password is a TextInput of type Password, while the
                        // recovery password after it uses PasswordBlock.
                        __builder4.AddComponentParameter(89, "For", (global::System.Linq.Expressions.Expression<global::System.Func<global::System.String>>)(() => Model.RestoreKeyDecryptionPassword));
                        __builder4.AddAttribute(90, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(91);
                            __builder5.AddComponentParameter(92, "Type", global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInputType.Password);
                            __builder5.AddComponentParameter(93, "Value", Model.RestoreKeyDecryptionPassword);
                            __builder5.AddComponentParameter(94, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.RestoreKeyDecryptionPassword = __value, Model.RestoreKeyDecryptionPassword)));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(95, "\r\n            ");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<string>>(96);
                        // Bound to Model.RestoreKeyRecoveryPassword, the third value RestoreKey
                        // sends.
                        __builder4.AddComponentParameter(97, "For", (global::System.Linq.Expressions.Expression<global::System.Func<global::System.String>>)(() => Model.RestoreKeyRecoveryPassword));
                        __builder4.AddAttribute(98, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.PasswordBlock>(99);
                            __builder5.AddComponentParameter(100, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Model.RestoreKeyRecoveryPassword));
                            __builder5.AddComponentParameter(101, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.RestoreKeyRecoveryPassword = __value, Model.RestoreKeyRecoveryPassword))));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(102, "\r\n            ");
                        __builder4.OpenElement(103, "div");
                        __builder4.AddAttribute(104, "class", "w-100");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(105);
                        __builder4.AddComponentParameter(106, "Type", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType.Button));
                        __builder4.AddComponentParameter(107, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Primary));
                        // RestoreKey sends this block's three fields in order: file name,
                        // decryption password, recovery password.
                        __builder4.AddComponentParameter(108, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, RestoreKey)));
                        __builder4.AddComponentParameter(109, "IsLoading", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_restoringKey));
                        __builder4.AddAttribute(110, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddContent(111, L["Restore"]);
                        }));
                        __builder4.CloseComponent();
                        __builder4.CloseElement();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(112, "\r\n        ");
                    // Third panel, reset: takes an old and a new recovery password. Only the new
                    // one uses PasswordBlock.
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.CollapsedPanel>(113);
                    __builder3.AddComponentParameter(114, "BodyClass", "w-card-body ml-auto mr-auto");
                    __builder3.AddAttribute(115, "Header", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddContent(116, L["Reset"]);
                    }));
                    __builder3.AddAttribute(117, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(118);
                        __builder4.AddComponentParameter(119, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(L["ResetNote"]));
                        __builder4.AddComponentParameter(120, "Class", "mb-2");
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(121, "\r\n            ");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<string>>(122);
                        // The old password is a TextInput of type Password bound to
                        // Model.ResetPasswordOld, the first argument Reset passes.
                        __builder4.AddComponentParameter(123, "For", (global::System.Linq.Expressions.Expression<global::System.Func<global::System.String>>)(() => Model.ResetPasswordOld));
                        __builder4.AddAttribute(124, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(125);
                            __builder5.AddComponentParameter(126, "Type", global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInputType.Password);
                            __builder5.AddComponentParameter(127, "Value", Model.ResetPasswordOld);
                            __builder5.AddComponentParameter(128, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.ResetPasswordOld = __value, Model.ResetPasswordOld)));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(129, "\r\n            ");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<string>>(130);
                        __builder4.AddComponentParameter(131, "For", (global::System.Linq.Expressions.Expression<global::System.Func<global::System.String>>)(() => Model.ResetPasswordNew));
                        __builder4.AddAttribute(132, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.PasswordBlock>(133);
                            __builder5.AddComponentParameter(134, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Model.ResetPasswordNew));
                            __builder5.AddComponentParameter(135, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.ResetPasswordNew = __value, Model.ResetPasswordNew))));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(136, "\r\n            ");
                        __builder4.OpenElement(137, "div");
                        __builder4.AddAttribute(138, "class", "w-100");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(139);
                        __builder4.AddComponentParameter(140, "Type", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType.Button));
                        __builder4.AddComponentParameter(141, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Primary));
                        // Runs Reset, whose busy flag _reseting drives this button's IsLoading.
                        __builder4.AddComponentParameter(142, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, Reset)));
                        __builder4.AddComponentParameter(143, "IsLoading", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(_reseting));
                        __builder4.AddAttribute(144, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddContent(145, L["Reset"]);
                        }));
                        __builder4.CloseComponent();
                        __builder4.CloseElement();
                    }));
                    __builder3.CloseComponent();
                    // The navigation button sits after the three panels, outside all of them but
                    // still inside EditForm.
                    __builder3.AddMarkupContent(146, "\r\n        \r\n        ");
                    __builder3.OpenElement(147, "div");
                    __builder3.AddAttribute(148, "class", "w-100");
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(149);
                    __builder3.AddComponentParameter(150, "Type", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType.Button));
                    __builder3.AddComponentParameter(151, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Primary));
                    // The lambda wraps the synchronous BackToSettings so
                    // EventCallback.Factory.Create receives an Action. Nothing is awaited.
                    __builder3.AddComponentParameter(152, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => BackToSettings())));
                    __builder3.AddAttribute(153, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddContent(154, L["Back to System Settings"]);
                    }));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }
        /// <summary>
        /// Sends the current backup file name and password to BackupMasterKey. An exception from
        /// that call or from the success toast is caught and shown as an error toast instead of
        /// escaping the handler. The finally block clears _backuping on both paths.
        /// </summary>
        private async Task Backup()
        {
            // Setting the flag before the first await and calling StateHasChanged queues a render,
            // so the button shows IsLoading while the controller call is pending.
            _backuping = true;
            StateHasChanged();

            try
            {
                // The values go to the controller as entered, including null or empty; nothing on
                // this page checks them first.
                await SystemSettingsBackupKeyController.BackupMasterKey(Model.BackupFileName, Model.BackupPassword);
                // Runs only if the controller call returned without throwing. The null and 5000
                // arguments are the same ones every toast on this page passes.
                await JsHelper.ToastSuccess(Js, L["MasterKeyBackupSuccess"], null, 5000);
            }
            catch (Exception e)
            {
                // ErrorHelper.ToastError receives the exception itself, so the shown message comes
                // from it rather than from a localized key.
                await ErrorHelper.ToastError(Js, e, null, 5000);
            }
            finally
            {
                // Cleared in finally so a failed call cannot leave the button loading. The render
                // request makes the cleared flag reach the button.
                _backuping = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Same flag, call, toast and clear sequence as Backup, sending only
        /// Model.RestoreWithPassword to RestoreMasterKeyWithPassword.
        /// </summary>
        private async Task RestoreWithPassword()
        {
            _restoringWithPassword = true;
            StateHasChanged();

            try
            {
                await SystemSettingsBackupKeyController.RestoreMasterKeyWithPassword(Model.RestoreWithPassword);
                // Uses the same MasterKeyRestoreSuccess key as RestoreKey, so both restore paths
                // show identical success text.
                await JsHelper.ToastSuccess(Js, L["MasterKeyRestoreSuccess"], null, 5000);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e, null, 5000);
            }
            finally
            {
                _restoringWithPassword = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Same sequence, passing file name, decryption password and recovery password to
        /// RestoreMasterKey. Its flag is separate from _restoringWithPassword, so the two restore
        /// buttons show loading independently.
        /// </summary>
        private async Task RestoreKey()
        {
            _restoringKey = true;
            StateHasChanged();

            try
            {
                // All three arguments are strings, so swapping their order would still compile;
                // keep it matching the controller's parameter order.
                await SystemSettingsBackupKeyController.RestoreMasterKey(Model.RestoreKeyFileName, Model.RestoreKeyDecryptionPassword, Model.RestoreKeyRecoveryPassword);
                await JsHelper.ToastSuccess(Js, L["MasterKeyRestoreSuccess"], null, 5000);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e, null, 5000);
            }
            finally
            {
                _restoringKey = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Same sequence for the reset panel, sending the old and then the new recovery password to
        /// ResetRecoveryPassword.
        /// </summary>
        private async Task Reset()
        {
            _reseting = true;
            StateHasChanged();

            try
            {
                // Old comes before new. Both are strings, so a swapped order would compile
                // unnoticed.
                await SystemSettingsBackupKeyController.ResetRecoveryPassword(Model.ResetPasswordOld, Model.ResetPasswordNew);
                await JsHelper.ToastSuccess(Js, L["MasterKeyResetSuccess"], null, 5000);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e, null, 5000);
            }
            finally
            {
                _reseting = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Builds the target address from a Control value through UrlInfo.BuildUrl rather than a
        /// literal path, then navigates with NavigationManager.
        /// </summary>
        private void BackToSettings()
        {
            // The target is the Control entry SystemSettings_Security.
            var nextUrl = UrlInfo.BuildUrl(Consts.Control.SystemSettings_Security);
            NavigationManager.NavigateTo(nextUrl);
        }

        #region Properties
        /// <summary>
        /// Set by dependency injection before the component initializes. Every handler on this page
        /// awaits one of this interface's four methods.
        /// </summary>
        [Inject] private ISystemSettingsBackupKeyController SystemSettingsBackupKeyController { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        /// <summary>
        /// Passed to both toast helpers, which show their toasts through JS interop.
        /// </summary>
        [Inject] private IJSRuntime Js { get; set; }
        /// <summary>
        /// Localizer scoped to this component type, so its keys resolve against BackupKey's
        /// resources.
        /// </summary>
        [Inject] private IStringLocalizer<BackupKey> L { get; set; }
        
        /// <summary>
        /// Created once with the component and never reassigned. All bindings and handlers read
        /// this same instance, so its fields keep user input between actions.
        /// </summary>
        private Dto.Settings.SystemSettings.BackupKeyModel Model { get; set; } = new();

        /// <summary>
        /// One busy flag per action button, each set and cleared only by its own handler and read
        /// as that button's IsLoading. The handlers do not check their flag before starting, so any
        /// block on repeat clicks while busy rests with the Button component.
        /// </summary>
        private bool _backuping { get; set; }
        private bool _restoringWithPassword { get; set; }
        private bool _restoringKey { get; set; }
        private bool _reseting { get; set; }
        #endregion
    }
}
#pragma warning restore 1591
