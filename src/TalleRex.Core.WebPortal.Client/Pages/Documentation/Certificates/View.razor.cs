/*
 * Renders a read-only details page for one certificate, chosen by the userId and certificateId
 * query values. OnInitializedAsync first reads whether the current user may reveal certificate
 * passwords. It then asks the access controller whether this certificate may be viewed and loads
 * its model only if it may. BuildRenderTree reads those fields to show a spinner, the detail grid
 * or a no-access message. The certificate file and the password are fetched from the certificate
 * controller only when the user clicks download or asks the password input for its value.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Certificates.Components;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Certificates;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using DocumentationPermissions = TalleRex.Core.WebPortal.Client.Helpers;
using DocumentationHelpers = TalleRex.Core.WebPortal.Components.Helpers;
using DocumentationSharedHelpers = TalleRex.Core.WebPortal.Shared.Helpers;
using Button = TalleRex.Core.WebPortal.Components.FormControls.Button;
using MessageBox = TalleRex.Core.WebPortal.Components.FormControls.MessageBox;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Certificates
{
    /// <summary>
    /// Represents the certificate details page.
    /// </summary>
    [Authorize]
    [Layout(typeof(Shared.MainLayout))]
    [Route("/documentation/Certificates/view")]
    public class View : ComponentBase
    {
        #region -- Parameters ---------------------------------------------------------

        /// <summary>
        /// Gets or sets the user identifier.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }


        /// <summary>
        /// Gets or sets the certificate identifier.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "certificateId")]
        public int CertificateId { get; set; }

        #endregion


        #region -- Fields -------------------------------------------------------------

        /// <summary>
        /// Marker attribute added, with no value, to every HTML element this page opens, so all of
        /// its own markup carries the same attribute; components opened here do not get it, only
        /// plain elements.
        /// </summary>
        const string ScopeAttribute = "b-cgrpa39y3w";

        /// <summary>
        /// Represents the container component.
        /// </summary>
        public PageContainerExt _container = null!;
        /// <summary>
        /// Starts true, so the first render, which happens while OnInitializedAsync is still
        /// awaiting, shows the spinner rather than an empty or no-access body.
        /// </summary>
        bool _isLoading = true;

        /// <summary>
        /// Stays null when access is denied or when loading fails; every use inside the detail grid
        /// relies on the render branch that checks it for null first.
        /// </summary>
        DocCertificateEditionModel _model = null!;
        /// <summary>
        /// Result of the access check. It stays false when that check throws, so a failed check
        /// renders the same no-access message as a denied one.
        /// </summary>
        bool _hasAccess = false;
        /// <summary>
        /// Decides whether the read-only password input offers a reveal action; it is set from the
        /// current user before any data is loaded.
        /// </summary>
        bool _canShowCertificatePassword = false;

        #endregion


        #region -- Rendering ----------------------------------------------------------

        /// <summary>
        /// Builds the page markup.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The integer passed with each frame is its sequence number, which the renderer uses
            // to match frames between renders. Each number must stay unique and fixed for its
            // place in this method, so a new frame should get a new number rather than shifting
            // the existing ones.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "certificate-general-page");
            builder.AddAttribute(2, ScopeAttribute);
            builder.OpenComponent<PageContainerExt>(3);
            builder.AddComponentParameter(4, "Control", Control.DocumentationCertificates_View);
            // Bound to the same loading flag as the inner spinner branch, so the container's own
            // spinner and the inline one appear and disappear together.
            builder.AddComponentParameter(5, "ShowSpinner", _isLoading);
            builder.AddComponentParameter(6, "ContainerClass", "");
            builder.AddComponentParameter(7, "Class", "certificate-general-panel");
            builder.AddComponentParameter(8, "BodyClass", "certificate-general-body");
            // This fragment runs at render time and reads the fields as they are then, so it
            // reflects whatever OnInitializedAsync has set by that render.
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(body =>
            {
                // The tab strip is rendered in every state, including loading and no access,
                // because it depends only on the two query parameters.
                body.OpenComponent<CertificateViewTabs>(10);
                body.AddComponentParameter(11, "ActiveTab", CertificateViewTab.General);
                body.AddComponentParameter(12, "UserId", UserId);
                body.AddComponentParameter(13, "CertificateId", CertificateId);
                body.CloseComponent();

                // Branch order matters: loading is checked first, so the no-access message can't
                // flash during the first render, when _hasAccess is still false.
                if (_isLoading)
                {
                    body.OpenElement(14, "div");
                    body.AddAttribute(15, "class", "certificate-general-loading");
                    body.AddAttribute(16, ScopeAttribute);
                    body.OpenComponent<Spinner>(17);
                    body.AddComponentParameter(18, "DisplayLabel", true);
                    body.CloseComponent();
                    body.CloseElement();
                }
                else if (_model != null && _hasAccess)
                {
                    body.OpenElement(19, "div");
                    body.AddAttribute(20, "class", "certificate-general-content");
                    body.AddAttribute(21, ScopeAttribute);
                    body.OpenElement(22, "div");
                    body.AddAttribute(23, "class", "certificate-general-constrained");
                    body.AddAttribute(24, ScopeAttribute);
                    body.OpenElement(25, "div");
                    body.AddAttribute(26, "class", "certificate-details-grid");
                    body.AddAttribute(27, ScopeAttribute);

                    // Type
                    body.OpenElement(28, "div");
                    body.AddAttribute(29, "class", "certificate-detail-field");
                    body.AddAttribute(30, ScopeAttribute);
                    body.OpenComponent<EditorWithLabel>(31);
                    body.AddComponentParameter(32, "Label", DocumentationSharedHelpers.LocalizationHelper.Localize<View>(this, "TypeLabel"));
                    // The type is not read from the model; both the label and the value are fixed
                    // localized texts.
                    body.AddAttribute(33, "ChildContent", (RenderFragment)(field =>
                    {
                        field.OpenComponent<FormControl>(34);
                        field.AddComponentParameter(35, "Class", "certificate-readonly-value");
                        field.AddAttribute(36, "ChildContent", (RenderFragment)(control =>
                            control.AddContent(37, DocumentationSharedHelpers.LocalizationHelper.Localize<View>(this, "TypeValue"))));
                        field.CloseComponent();
                    }));
                    body.CloseComponent();
                    body.CloseElement();
                    body.AddMarkupContent(38, "\r\n\r\n                    ");

                    // Expiration
                    body.OpenElement(39, "div");
                    body.AddAttribute(40, "class", "certificate-detail-field");
                    body.AddAttribute(41, ScopeAttribute);
                    body.OpenComponent<ContentWithLabelFor<DateTime?>>(42);
                    // The field value is passed as an expression tree instead of the value itself;
                    // the content shown comes from the ChildContent fragment below.
                    body.AddComponentParameter(43, "For", (Expression<Func<DateTime?>>)(() => _model.Expires));
                    body.AddComponentParameter(44, "ChildContent", (RenderFragment)(field =>
                    {
                        // Computed inside the fragment, so the status is worked out against the
                        // clock at each render, not once at load. A page left open can therefore
                        // move from valid to expiring soon to expired on later renders.
                        var expiration = GetExpirationPresentation(_model.Expires);
                        field.OpenComponent<FormControl>(45);
                        field.AddComponentParameter(46, "Class", "certificate-readonly-value certificate-expiration-value");
                        field.AddAttribute(47, "ChildContent", (RenderFragment)(control =>
                        {
                            control.OpenElement(48, "span");
                            control.AddAttribute(49, "class", expiration.ClassName);
                            control.AddAttribute(50, ScopeAttribute);
                            control.OpenElement(51, "i");
                            control.AddAttribute(52, "class", expiration.IconClass);
                            control.AddAttribute(53, "aria-hidden", "true");
                            control.AddAttribute(54, ScopeAttribute);
                            control.CloseElement();
                            control.AddMarkupContent(55, "\r\n                                    ");
                            control.AddContent(56, expiration.Text);
                            control.CloseElement();

                            // Only the no-expiration case returns a null date, so that case shows
                            // just the status badge with no date span.
                            if (expiration.FormattedDate != null)
                            {
                                control.OpenElement(57, "span");
                                control.AddAttribute(58, "class", "certificate-expiration-date");
                                control.AddAttribute(59, ScopeAttribute);
                                control.AddContent(60, expiration.FormattedDate);
                                control.CloseElement();
                            }
                        }));
                        field.CloseComponent();
                    }));
                    body.CloseComponent();
                    body.CloseElement();
                    body.AddMarkupContent(61, "\r\n\r\n                    ");

                    // Description
                    body.OpenElement(62, "div");
                    body.AddAttribute(63, "class", "certificate-detail-field certificate-detail-field--wide");
                    body.AddAttribute(64, ScopeAttribute);
                    body.OpenComponent<ContentWithLabelFor<string>>(65);
                    body.AddComponentParameter(66, "For", (Expression<Func<string>>)(() => _model.Description));
                    body.AddComponentParameter(67, "ChildContent", (RenderFragment)(field =>
                    {
                        field.OpenComponent<FormControl>(68);
                        field.AddComponentParameter(69, "Class", "certificate-readonly-value certificate-readonly-value--multiline description");
                        field.AddAttribute(70, "ChildContent", (RenderFragment)(control =>
                            control.AddContent(71, DisplayValue(_model.Description))));
                        field.CloseComponent();
                    }));
                    body.CloseComponent();
                    body.CloseElement();
                    body.AddMarkupContent(72, "\r\n\r\n                    ");

                    // Subject
                    body.OpenElement(73, "div");
                    body.AddAttribute(74, "class", "certificate-detail-field certificate-detail-field--wide");
                    body.AddAttribute(75, ScopeAttribute);
                    body.OpenComponent<ContentWithLabelFor<string>>(76);
                    body.AddComponentParameter(77, "For", (Expression<Func<string>>)(() => _model.Subject));
                    body.AddComponentParameter(78, "ChildContent", (RenderFragment)(field =>
                    {
                        field.OpenComponent<FormControl>(79);
                        field.AddComponentParameter(80, "Class", "certificate-readonly-value certificate-readonly-value--multiline");
                        field.AddAttribute(81, "ChildContent", (RenderFragment)(control =>
                            control.AddContent(82, DisplayValue(_model.Subject))));
                        field.CloseComponent();
                    }));
                    body.CloseComponent();
                    body.CloseElement();
                    body.AddMarkupContent(83, "\r\n\r\n                    ");

                    // Subject alternative names
                    body.OpenElement(84, "div");
                    body.AddAttribute(85, "class", "certificate-detail-field certificate-detail-field--wide");
                    body.AddAttribute(86, ScopeAttribute);
                    body.OpenComponent<ContentWithLabelFor<string>>(87);
                    body.AddComponentParameter(88, "For", (Expression<Func<string>>)(() => _model.SubjectAlternativeNames));
                    body.AddComponentParameter(89, "ChildContent", (RenderFragment)(field =>
                    {
                        field.OpenComponent<FormControl>(90);
                        field.AddComponentParameter(91, "Class", "certificate-readonly-value certificate-readonly-value--multiline");
                        field.AddAttribute(92, "ChildContent", (RenderFragment)(control =>
                            control.AddContent(93, DisplayValue(_model.SubjectAlternativeNames))));
                        field.CloseComponent();
                    }));
                    body.CloseComponent();
                    body.CloseElement();
                    body.AddMarkupContent(94, "\r\n\r\n                    ");

                    // Certificate file
                    body.OpenElement(95, "div");
                    body.AddAttribute(96, "class", "certificate-detail-field");
                    body.AddAttribute(97, ScopeAttribute);
                    body.OpenComponent<EditorWithLabel>(98);
                    body.AddComponentParameter(99, "Label", DocumentationSharedHelpers.LocalizationHelper.Localize<View>(this, "Certificate"));
                    body.AddAttribute(100, "ChildContent", (RenderFragment)(field =>
                    {
                        field.OpenComponent<FormControl>(101);
                        field.AddComponentParameter(102, "Class", "certificate-readonly-value certificate-download-control");
                        field.AddAttribute(103, "ChildContent", (RenderFragment)(control =>
                        {
                            control.OpenComponent<LinkButton>(104);
                            control.AddComponentParameter(105, "Class", "certificate-download-button");
                            control.AddComponentParameter(106, "IconClass", "brilalin-download");
                            control.AddComponentParameter(107, "Title", DocumentationSharedHelpers.LocalizationHelper.Localize<View>(this, "Download"));
                            // The click handler fetches the certificate content only when the user
                            // clicks; nothing about the file is loaded with the page.
                            control.AddComponentParameter(108, "OnClick", EventCallback.Factory.Create(this, Download));
                            control.AddAttribute(109, "ChildContent", (RenderFragment)(link =>
                                link.AddContent(110, DocumentationSharedHelpers.LocalizationHelper.Localize<View>(this, "Download"))));
                            control.CloseComponent();
                        }));
                        field.CloseComponent();
                    }));
                    body.CloseComponent();
                    body.CloseElement();
                    body.AddMarkupContent(111, "\r\n\r\n                    ");

                    // Password
                    body.OpenElement(112, "div");
                    body.AddAttribute(113, "class", "certificate-detail-field");
                    body.AddAttribute(114, ScopeAttribute);
                    body.OpenComponent<ContentWithLabelFor<string>>(115);
                    body.AddComponentParameter(116, "For", (Expression<Func<string>>)(() => _model.Password));
                    body.AddComponentParameter(117, "ChildContent", (RenderFragment)(field =>
                    {
                        field.OpenComponent<DocPasswordInput>(118);
                        // The stored password value is passed as it stands. The GetValueAsync
                        // callback lets the input ask the server for the value through
                        // GetPasswordValueAsync, with the request type it chooses.
                        field.AddComponentParameter(119, "Value", _model.Password);
                        field.AddComponentParameter(120, "GetValueAsync", new Func<PasswordRequestTypeUi, Task<string>>(GetPasswordValueAsync));
                        // The input is never editable on this page. Reveal is gated separately by
                        // AllowReveal, which holds the user's permission read at initialization.
                        field.AddComponentParameter(121, "IsEditable", false);
                        // No user identifier is passed to the password input here, unlike the
                        // access section below, which receives UserId.
                        field.AddComponentParameter(122, "UserId", null);
                        field.AddComponentParameter(123, "AllowReveal", _canShowCertificatePassword);
                        field.CloseComponent();
                    }));
                    body.CloseComponent();
                    body.CloseElement();
                    body.AddMarkupContent(124, "\r\n\r\n                    ");

                    // Created by
                    body.OpenElement(125, "div");
                    body.AddAttribute(126, "class", "certificate-detail-field");
                    body.AddAttribute(127, ScopeAttribute);
                    body.OpenComponent<ContentWithLabelFor<string>>(128);
                    body.AddComponentParameter(129, "For", (Expression<Func<string>>)(() => _model.CreatedByUsername));
                    body.AddComponentParameter(130, "ChildContent", (RenderFragment)(field =>
                    {
                        field.OpenComponent<FormControl>(131);
                        field.AddComponentParameter(132, "Class", "certificate-readonly-value");
                        field.AddAttribute(133, "ChildContent", (RenderFragment)(control =>
                            control.AddContent(134, DisplayValue(_model.CreatedByUsername))));
                        field.CloseComponent();
                    }));
                    body.CloseComponent();
                    body.CloseElement();
                    body.AddMarkupContent(135, "\r\n\r\n                    ");

                    // Created date
                    body.OpenElement(136, "div");
                    body.AddAttribute(137, "class", "certificate-detail-field");
                    body.AddAttribute(138, ScopeAttribute);
                    body.OpenComponent<ContentWithLabelFor<DateTime?>>(139);
                    body.AddComponentParameter(140, "For", (Expression<Func<DateTime?>>)(() => _model.CreatedDate));
                    body.AddComponentParameter(141, "ChildContent", (RenderFragment)(field =>
                    {
                        field.OpenComponent<FormControl>(142);
                        field.AddComponentParameter(143, "Class", "certificate-readonly-value");
                        field.AddAttribute(144, "ChildContent", (RenderFragment)(control =>
                            control.AddContent(145, FormatDate(_model.CreatedDate))));
                        field.CloseComponent();
                    }));
                    body.CloseComponent();
                    body.CloseElement();
                    body.AddMarkupContent(146, "\r\n\r\n                    ");

                    // Updated by
                    body.OpenElement(147, "div");
                    body.AddAttribute(148, "class", "certificate-detail-field");
                    body.AddAttribute(149, ScopeAttribute);
                    body.OpenComponent<ContentWithLabelFor<string>>(150);
                    body.AddComponentParameter(151, "For", (Expression<Func<string>>)(() => _model.UpdatedByUsername));
                    body.AddComponentParameter(152, "ChildContent", (RenderFragment)(field =>
                    {
                        field.OpenComponent<FormControl>(153);
                        field.AddComponentParameter(154, "Class", "certificate-readonly-value");
                        field.AddAttribute(155, "ChildContent", (RenderFragment)(control =>
                            control.AddContent(156, DisplayValue(_model.UpdatedByUsername))));
                        field.CloseComponent();
                    }));
                    body.CloseComponent();
                    body.CloseElement();
                    body.AddMarkupContent(157, "\r\n\r\n                    ");

                    // Updated date
                    body.OpenElement(158, "div");
                    body.AddAttribute(159, "class", "certificate-detail-field");
                    body.AddAttribute(160, ScopeAttribute);
                    body.OpenComponent<ContentWithLabelFor<DateTime?>>(161);
                    body.AddComponentParameter(162, "For", (Expression<Func<DateTime?>>)(() => _model.UpdatedDate));
                    body.AddComponentParameter(163, "ChildContent", (RenderFragment)(field =>
                    {
                        field.OpenComponent<FormControl>(164);
                        field.AddComponentParameter(165, "Class", "certificate-readonly-value");
                        field.AddAttribute(166, "ChildContent", (RenderFragment)(control =>
                            control.AddContent(167, FormatDate(_model.UpdatedDate))));
                        field.CloseComponent();
                    }));
                    body.CloseComponent();
                    body.CloseElement();
                    body.AddMarkupContent(168, "\r\n\r\n                    ");

                    // Tags
                    body.OpenElement(169, "div");
                    body.AddAttribute(170, "class", "certificate-detail-field certificate-detail-field--wide");
                    body.AddAttribute(171, ScopeAttribute);
                    body.OpenComponent<ContentWithLabelFor<DocTag[]>>(172);
                    body.AddComponentParameter(173, "For", (Expression<Func<DocTag[]>>)(() => _model.Tags));
                    body.AddComponentParameter(174, "ChildContent", (RenderFragment)(field =>
                    {
                        field.OpenComponent<FormControl>(175);
                        field.AddComponentParameter(176, "Class", "certificate-readonly-value certificate-tags-value");
                        field.AddAttribute(177, "ChildContent", (RenderFragment)(control =>
                        {
                            // The check only decides between the tag list and the dash. When it
                            // passes, the Tags component still receives the full array, including
                            // password-type tags and tags with blank names.
                            if (HasVisibleTags(_model.Tags))
                            {
                                control.OpenComponent<Tags>(178);
                                control.AddComponentParameter(179, "Values", _model.Tags);
                                control.CloseComponent();
                            }
                            else
                            {
                                control.OpenElement(180, "span");
                                control.AddAttribute(181, "class", "certificate-empty-value");
                                control.AddAttribute(182, ScopeAttribute);
                                // DisplayValue(null) always yields the dash, so an empty tag area
                                // looks the same as the other blank fields.
                                control.AddContent(183, DisplayValue(null));
                                control.CloseElement();
                            }
                        }));
                        field.CloseComponent();
                    }));
                    body.CloseComponent();
                    body.CloseElement();

                    // Closes the details grid; the access section below sits outside the grid but
                    // inside the constrained wrapper.
                    body.CloseElement();
                    body.AddMarkupContent(184, "\r\n\r\n                ");

                    // Access
                    body.OpenElement(185, "div");
                    body.AddAttribute(186, "class", "certificate-access-section");
                    body.AddAttribute(187, ScopeAttribute);
                    body.OpenComponent<DocAccessItemsInput>(188);
                    body.AddComponentParameter(189, "UserId", UserId);
                    body.AddComponentParameter(190, "IsEditable", false);
                    // Read-only here, but the changed callbacks still write any value the
                    // component raises back into _model. Nothing on this page saves those changes.
                    body.AddComponentParameter(191, "AccessItems", _model.AccessItems);
                    body.AddComponentParameter(192, "AccessItemsChanged", EventCallback.Factory.Create<DocAccessItem[]>(this, value => _model.AccessItems = value));
                    body.AddComponentParameter(193, "IsAuthorizationRequired", _model.IsAuthorizationRequired);
                    body.AddComponentParameter(194, "IsAuthorizationRequiredChanged", EventCallback.Factory.Create<bool>(this, value => _model.IsAuthorizationRequired = value));
                    body.CloseComponent();
                    body.CloseElement();

                    // Closes the constrained wrapper, so the action buttons below sit outside it.
                    body.CloseElement();
                    body.AddMarkupContent(195, "\r\n\r\n                ");

                    // Actions
                    body.OpenElement(196, "div");
                    body.AddAttribute(197, "class", "certificate-general-actions");
                    body.AddAttribute(198, ScopeAttribute);
                    body.OpenComponent<SubmitButtonsPanel>(199);
                    body.AddComponentParameter(200, "ShowSaveButton", true);
                    // Bound to the page loading flag, which is already false whenever this branch
                    // renders.
                    body.AddComponentParameter(201, "IsSaveLoading", _isLoading);
                    body.AddComponentParameter(202, "ShowCancelAndExitButton", true);
                    body.AddComponentParameter(203, "ClearContainerStyle", true);
                    // The save slot of the shared button panel serves as an Edit button: its text
                    // is the localized "Edit", and its click only navigates to the edit page.
                    body.AddComponentParameter(204, "SaveButtonText", DocumentationSharedHelpers.LocalizationHelper.Localize<View>(this, "Edit"));
                    body.AddComponentParameter(205, "SaveButtonType", Button.ButtonType.Primary);
                    body.AddComponentParameter(206, "OnSaveClick", EventCallback.Factory.Create(this, () => NavigationManager.NavigateTo(GetEditPage())));
                    // Cancel returns to the certificate index for the same user, with no
                    // certificate in the query.
                    body.AddComponentParameter(207, "OnCancelAndExitClick", EventCallback.Factory.Create(this, () => NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.DocumentationCertificates_Index, userId: UserId))));
                    body.CloseComponent();
                    body.CloseElement();

                    // Closes the content wrapper opened at the start of this branch.
                    body.CloseElement();
                }
                else if (!_hasAccess)
                {
                    body.OpenComponent<MessageBox.HasNoAccess>(208);
                    body.CloseComponent();
                }
            }));
            // Emitted after the container's parameters and before the component is closed, so the
            // renderer hands the PageContainerExt instance to _container. The field is null until
            // the first render has run.
            builder.AddComponentReferenceCapture(209, value => _container = (PageContainerExt)value);
            builder.CloseComponent();
            builder.CloseElement();
        }

        #endregion


        #region -- Lifecycle events ---------------------------------------------------

        /// <summary>
        /// Run when the component is initialized.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Runs before the try block, so an exception from reading the current user or its
            // permission leaves this method without the error toast, and the loading flag is not
            // reset by the finally block.
            _canShowCertificatePassword = DocumentationPermissions.DocRevealPermissions.CanShowCertificatePassword(await AuthStateProvider.GetCurrentUser());

            try
            {
                // Already true from the field initializer. Setting it again keeps the spinner
                // showing for the whole time the try block runs.
                _isLoading = true;

                // The access check comes first, and the model is requested only when it passes, so
                // no certificate data is fetched for a user without access.
                _hasAccess = await DocAccess.HasDocumentationAccess(DocItemType.Certificate, CertificateId);
                if (_hasAccess)
                    _model = await DocCertificates.Get(CertificateId);
            }
            catch (Exception ex)
            {
                // Errors from either call are shown as a toast instead of being thrown. What the
                // page shows next then depends on which call failed, as traced in the render
                // branches.
                await DocumentationPermissions.ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                // Cleared in finally so that, after success or a caught error, the next render
                // leaves the spinner branch.
                _isLoading = false;
            }

            await base.OnInitializedAsync();
        }

        #endregion


        #region -- Event handling -----------------------------------------------------

        /// <summary>
        /// Called by the password input with the request type it chooses. A page spinner is shown
        /// while the server call runs, and await using disposes the spinner when the call returns
        /// or throws.
        /// </summary>
        async Task<string> GetPasswordValueAsync(PasswordRequestTypeUi passwordRequestType)
        {
            await using var spinner = await DocumentationHelpers.JsHelper.ShowSpinner(Js);

            return await DocCertificates.GetPasswordValue(CertificateId, passwordRequestType);
        }

        /// <summary>
        /// Shows a spinner and awaits the certificate content from the server. The content and a
        /// file name built from the certificate id are then handed to the JS helper's SaveAs. The
        /// spinner is disposed when the method exits, even if a call throws.
        /// </summary>
        async Task Download()
        {
            await using var spinner = await DocumentationHelpers.JsHelper.ShowSpinner(Js);
            await CommonJs.SaveAs(CertHelper.GetFileName(CertificateId), await DocCertificates.GetCertificateValue(CertificateId));
        }

        /// <summary>
        /// Builds the edit page URL for the same user and puts the certificate id into the query as
        /// its decimal string. For example, certificate 42 gives that query parameter the value
        /// "42".
        /// </summary>
        string GetEditPage() => UrlInfo.BuildUrl(
            Control.DocumentationCertificates_Edit,
            userId: UserId,
            queryParams: new QueryParams
            {
                { QueryParam.DocumentationCertificates_CertificateId, $"{CertificateId}" },
            });

        #endregion


        #region -- Helpers ------------------------------------------------------------

        /// <summary>
        /// Turns null, empty and whitespace-only text into an em dash. For example, "  " shows as
        /// "—", while " a " is returned unchanged, spaces included.
        /// </summary>
        static string DisplayValue(string? value) => string.IsNullOrWhiteSpace(value) ? "—" : value;

        /// <summary>
        /// Missing dates show as a dash. Other dates are converted with ToLocalTime, which leaves
        /// local-kind values unchanged and treats unspecified-kind values as UTC. The result is
        /// formatted with the current culture's short date and time pattern ("g").
        /// </summary>
        static string FormatDate(DateTime? value) => value is null ? "—" : value.Value.ToLocalTime().ToString("g", System.Globalization.CultureInfo.CurrentCulture);

        (string ClassName, string IconClass, string Text, string? FormattedDate) GetExpirationPresentation(DateTime? expires)
        {
            // A missing expiry date gets the neutral style and the "NoExpiration" text, and its
            // null formatted date makes the page leave out the date span.
            if (expires is null)
                return ("certificate-status certificate-status--neutral", "brilalin-time", DocumentationSharedHelpers.LocalizationHelper.Localize<View>(this, "NoExpiration"), null);

            // The expiry date is converted to local time and compared with DateTime.Now, so both
            // sides of each comparison below are in local time.
            var local = expires.Value.ToLocalTime();
            var formattedDate = local.ToString("g", System.Globalization.CultureInfo.CurrentCulture);
            var now = DateTime.Now;

            // Any moment already past counts as expired. For example, an expiry one minute ago
            // gets the danger style and the "Expired" text.
            if (local < now)
                return ("certificate-status certificate-status--danger", "brilalin-danger", DocumentationSharedHelpers.LocalizationHelper.Localize<View>(this, "Expired"), formattedDate);

            // The upper bound is inclusive. If now is 1 March 10:00, an expiry of 31 March 10:00
            // is exactly 30 days away and still counts as expiring soon; 31 March 10:01 falls
            // through to valid.
            if (local <= now.AddDays(30))
                return ("certificate-status certificate-status--warning", "brilalin-time", DocumentationSharedHelpers.LocalizationHelper.Localize<View>(this, "ExpiringSoon"), formattedDate);

            // Anything more than 30 days ahead counts as valid. For example, an expiry 40 days
            // away gets the success style and check icon.
            return ("certificate-status certificate-status--success", "brilalin-check", DocumentationSharedHelpers.LocalizationHelper.Localize<View>(this, "Valid"), formattedDate);
        }

        /// <summary>
        /// True when at least one tag has a non-blank name and is neither a Password nor a
        /// PasswordRequestType tag. For example, an array holding only Password-type tags gives
        /// false, so the page shows the dash. The array is enumerated directly, with no null check.
        /// </summary>
        static bool HasVisibleTags(IEnumerable<DocTag> tags)
            => tags.Any(tag => !string.IsNullOrWhiteSpace(tag.Name)
                && tag.Type != DocTagType.Password
                && tag.Type != DocTagType.PasswordRequestType);

        #endregion


        #region -- Injects ------------------------------------------------------------

        /// <summary>
        /// Gets or sets the authentication state provider.
        /// </summary>
        [Inject] AuthStateProvider AuthStateProvider { get; set; } = null!;

        /// <summary>
        /// Gets or sets the navigation manager.
        /// </summary>
        [Inject] NavigationManager NavigationManager { get; set; } = null!;

        /// <summary>
        /// Gets or sets the JS runtime.
        /// </summary>
        [Inject] IJSRuntime Js { get; set; } = null!;

        /// <summary>
        /// Gets or sets the doc certificates controller.
        /// </summary>
        [Inject] IDocCertificatesController DocCertificates { get; set; } = null!;

        /// <summary>
        /// Gets or sets the doc access controller.
        /// </summary>
        [Inject] IDocAccessController DocAccess { get; set; } = null!;

        /// <summary>
        /// Gets or sets the common JS helper.
        /// </summary>
        [Inject] CommonJS CommonJs { get; set; } = null!;

        #endregion
    }
}
