/*
 * Renders a page that creates Exchange mailboxes, either for a new organization user or for users
 * who already exist. OnInitializedAsync fetches creation options for the organization item and
 * package from the query string, then builds a model that starts in the CreateNew option.
 * BuildRenderTree cascades the page and a country value to an EditForm, and the form shows either
 * the new-user section or the existing-user section, depending on that option. On submit,
 * OnBeforeSubmit shows a spinner, fills and checks the model, then runs DoSubmit as a background
 * action and navigates back to the mailbox list. The form and section fields it uses are component
 * references captured during rendering.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes;

[Authorize]
[Route("/organizations/exchange-server/mailboxes/create")]
[Layout(typeof(MainLayout))]
public class Create : ComponentBase
	{
		[Inject] private IJSRuntime Js { get; set; } = null!;
		/// <summary>
		/// Both ids come from the query string and default to 0 when absent; they feed GetOptions,
		/// the new user model, the child sections and the return URL.
		/// </summary>
		[Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
		public int OrgItemId { get; set; } = 0;
		[Parameter, SupplyParameterFromQuery(Name = "packageId")]
		public int PackageId { get; set; }
		[CascadingParameter] public BackgroundActions BackgroundActions { get; set; } = null!;
		[Inject] private NavigationManager NavigationManager { get; set; } = null!;
		[Inject] private IMailboxesController MailboxController { get; set; } = null!;
		[Inject] private IActiveUsersCreateController Controller { get; set; } = null!;

		/// <summary>
		/// Starts true so the first render, which can happen before OnInitializedAsync finishes,
		/// shows only a spinner and never reads the still-null _model.
		/// </summary>
		private bool _isLoading = true;
		private MailboxCreateUi _model = null!;
		/// <summary>
		/// These three references are filled by the render tree's capture callbacks;
		/// _newUserSection is captured only while CreateNew is shown, and _existingSection only
		/// while the other option is shown.
		/// </summary>
		private EditForm? _editForm;
		private NewUserSection? _newUserSection;
		private ExistingUserSection? _existingSection;
		/// <summary>
		/// Cascaded under the name "Country"; its code is copied once from the model at
		/// initialization and is not updated again on this page.
		/// </summary>
		private CountryParameter _country = null!;

		protected override async Task OnInitializedAsync()
		{
			_isLoading = true;
			OrgUserCreationOptions options = await Controller.GetOptions(OrgItemId, PackageId);
			// The user model starts with account id 0 and the company name from the fetched
			// options, and is marked as a mailbox user of type User.
			_model = new MailboxCreateUi
			{
				UserModel = new OrgUserCreationModel
				{
					PackageId = PackageId,
					ItemId = OrgItemId,
					AccountId = 0,
					UserPrincipalName = "@",
					CreationOptions = options,
					Company = options.CompanyName,
					AccountType = ExchangeAccountType.User,
					IsMailboxUser = true,
				},
				MailboxCreateUserOption = MailboxCreateUserOption.CreateNew
			};

			_country = new CountryParameter
			{
				CountryCode = _model.UserModel.Country
			};
			
			_isLoading = false;
			await base.OnInitializedAsync();
		}

		/// <summary>
		/// Bound as the EditForm's OnSubmit rather than a valid-submit callback, so this method
		/// decides for itself when validation applies.
		/// </summary>
		private async Task OnBeforeSubmit(EditContext editContext)
		{
			GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);

			try
			{
				// Runs before validation so the new-user section's values are in the model when
				// the form validates it.
				PopulateModel();

				bool isValid = true;
				// Only the new-user path uses form validation; the existing-user path is checked
				// instead by whether any users are selected.
				if (_model.MailboxCreateUserOption == MailboxCreateUserOption.CreateNew)
				{
					isValid = await _editForm!.Validate();
				}

				if (isValid)
				{
					if (_model.MailboxCreateUserOption == MailboxCreateUserOption.ExistingUser)
					{
						// With an empty selection the method toasts and returns early, and the
						// finally block still disposes the spinner.
						_model.ExistingAccounts = _existingSection!.GetSelectedUsers();
						if (!_model.ExistingAccounts.Any())
						{
							await JsHelper.ToastError(Js, LocalizationHelper.Localize<Create>(this, "Existing.NotSelected"));
							return;
						}
					}
					
					// Errors from the background action or from navigation are caught here and
					// shown as a toast; navigation happens only after RunActionAsync returns
					// without throwing.
					try
					{
						await BackgroundActions.RunActionAsync(
							DoSubmit,
							LocalizationHelper.Localize<Create>(this, "Init.CreateMailbox"),
							LocalizationHelper.Localize<Create>(this, "Success.CreateMailbox"));

						string url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_Mailboxes,
							packageId: PackageId,
							orgItemId: OrgItemId);
						
						NavigationManager.NavigateTo(url);
					}
					catch (Exception exp)
					{
						await ErrorHelper.ToastError(Js, exp);
					}
				}

				// isValid can only be false on the CreateNew path, and the failure is passed on to
				// the form's OnInvalidSubmit handler when one is bound.
				if (!isValid)
				{
					if (_editForm!.OnInvalidSubmit.HasDelegate)
					{
						await _editForm.OnInvalidSubmit.InvokeAsync(editContext);
					}
				}
			}
			finally
			{
				if (spinner is not null)
				{
					await spinner.DisposeAsync();
				}
			}
		}

		/// <summary>
		/// For CreateNew the whole model goes to CreateMailbox, and only when UserModel is set;
		/// otherwise CreateMailboxes receives the ids plus the model carrying ExistingAccounts.
		/// </summary>
		private async Task DoSubmit()
		{
			if (_model.MailboxCreateUserOption == MailboxCreateUserOption.CreateNew)
			{
				if (_model.UserModel is not null)
				{
					await MailboxController.CreateMailbox(_model);
				}
			}
			else
			{
				await MailboxController.CreateMailboxes(OrgItemId, PackageId, _model);
			}
		}

		/// <summary>
		/// Only the new-user section copies its inputs into the model; the existing-user selection
		/// is read separately in OnBeforeSubmit.
		/// </summary>
		private void PopulateModel()
		{
			if (_model.MailboxCreateUserOption == MailboxCreateUserOption.CreateNew)
			{
				_newUserSection!.PopulateModel();
			}
		}
		
		/// <summary>
		/// EventCallback created with this page as receiver, so the page re-renders after the
		/// handler and swaps the shown section; switching to ExistingUser also runs form validation
		/// once more.
		/// </summary>
		private async Task OnAddTypeChanged(MailboxCreateUserOption userOption)
		{
			_model.MailboxCreateUserOption = userOption;
			
			if (_model.MailboxCreateUserOption == MailboxCreateUserOption.ExistingUser && _editForm is not null)
			{
				await _editForm.Validate();
			}
		}

		/// <summary>
		/// Hand-built render tree; each sequence number is a fixed literal, so adding elements
		/// needs new unique numbers rather than renumbering at run time.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<PageContainerExt>(0);
			builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_CreateUser);
			builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
			builder.AddComponentParameter(3, "ContainerClass", "");
			// Viewing the page checks Read access on the mailboxes control, while the save button
			// below checks Create access.
			builder.AddComponentParameter(4, "AccessControl", Control.SpaceExchangeServer_Mailboxes);
			builder.AddComponentParameter(5, "Access", (AuthAccessType?)AuthAccessType.Read);
			builder.AddAttribute(6, "ChildContent", new RenderFragment(pageBuilder =>
			{
				// While loading, only the spinner is emitted, and the early return keeps every
				// later fragment from touching _model.
				if (_isLoading)
				{
					pageBuilder.OpenComponent<Spinner>(7);
					pageBuilder.AddComponentParameter(8, "DisplayLabel", true);
					pageBuilder.CloseComponent();
					return;
				}

				// Exposes this page to descendants as a cascading value named "Page".
				pageBuilder.OpenComponent<CascadingValue<Create>>(9);
				pageBuilder.AddComponentParameter(10, "Value", this);
				pageBuilder.AddComponentParameter(11, "Name", "Page");
				pageBuilder.AddComponentParameter(12, "ChildContent", new RenderFragment(pageValueBuilder =>
				{
					pageValueBuilder.OpenComponent<CascadingValue<CountryParameter>>(13);
					pageValueBuilder.AddComponentParameter(14, "Value", _country);
					pageValueBuilder.AddComponentParameter(15, "Name", "Country");
					pageValueBuilder.AddComponentParameter(16, "ChildContent", new RenderFragment(countryBuilder =>
					{
						countryBuilder.OpenComponent<EditForm>(17);
						countryBuilder.AddComponentParameter(18, "Model", _model);
						countryBuilder.AddComponentParameter(19, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, OnBeforeSubmit));
						// The EditContext handed to this fragment is not used; the sections read
						// the model directly.
						countryBuilder.AddAttribute(20, "ChildContent", new RenderFragment<EditContext>(context => formBuilder =>
						{
							formBuilder.OpenComponent<EditorWithLabel>(21);
							formBuilder.AddComponentParameter(22, "Label", LocalizationHelper.Localize<Create>(this, "Message.IsNewUser"));
							formBuilder.AddComponentParameter(23, "Class", "w-card-body");
							formBuilder.AddAttribute(24, "ChildContent", new RenderFragment(labelBuilder =>
							{
								labelBuilder.OpenComponent<RadioEnum<MailboxCreateUserOption>>(25);
								labelBuilder.AddComponentParameter(26, "Inline", true);
								// The radio group shows the model's current option and reports
								// changes through OnAddTypeChanged.
								labelBuilder.AddComponentParameter(27, "SelectedItem", _model.MailboxCreateUserOption);
								labelBuilder.AddComponentParameter(28, "SelectedItemChanged", EventCallback.Factory.Create<MailboxCreateUserOption>(this, OnAddTypeChanged));
								labelBuilder.AddComponentParameter(29, "Class", "mb-3");
								labelBuilder.CloseComponent();
							}));
							formBuilder.CloseComponent();

							// Exactly one section is rendered; the capture runs when a section is
							// created, so the field for a hidden section can still hold an
							// instance from an earlier render.
							if (_model.MailboxCreateUserOption == MailboxCreateUserOption.CreateNew)
							{
								formBuilder.OpenComponent<NewUserSection>(30);
								formBuilder.AddComponentParameter(31, "Model", _model.UserModel);
								formBuilder.AddComponentParameter(32, "OrgItemId", OrgItemId);
								formBuilder.AddComponentParameter(33, "PackageId", PackageId);
								formBuilder.AddComponentReferenceCapture(34, value => _newUserSection = (NewUserSection)value);
								formBuilder.CloseComponent();
							}
							else
							{
								formBuilder.OpenComponent<ExistingUserSection>(35);
								formBuilder.AddComponentParameter(36, "OrgItemId", OrgItemId);
								formBuilder.AddComponentReferenceCapture(37, value => _existingSection = (ExistingUserSection)value);
								formBuilder.CloseComponent();
							}

							// The Exchange and email security panels appear only when the fetched
							// options allow it; ExchangeSection gets the whole page model, and
							// EmailSecuritySection gets just the user model.
							if (_model.UserModel.CreationOptions.ExchangeSectionVisible)
							{
								formBuilder.OpenComponent<CollapsedPanel>(38);
								formBuilder.AddAttribute(39, "Header", new RenderFragment(headerBuilder =>
								{
									headerBuilder.AddContent(40, LocalizationHelper.Localize<Create>(this, "Section.Exchange"));
								}));
								formBuilder.AddAttribute(41, "Body", new RenderFragment(bodyBuilder =>
								{
									bodyBuilder.OpenComponent<ExchangeSection>(42);
									bodyBuilder.AddComponentParameter(43, "OrgItemId", OrgItemId);
									bodyBuilder.AddComponentParameter(44, "Model", _model);
									bodyBuilder.AddComponentParameter(45, "PackageId", PackageId);
									bodyBuilder.CloseComponent();
								}));
								formBuilder.CloseComponent();
								formBuilder.AddMarkupContent(46, "\r\n                        ");
								formBuilder.OpenComponent<CollapsedPanel>(47);
								formBuilder.AddAttribute(48, "Header", new RenderFragment(headerBuilder =>
								{
									headerBuilder.AddContent(49, LocalizationHelper.Localize<Create>(this, "Section.EmailSecurity"));
								}));
								formBuilder.AddAttribute(50, "Body", new RenderFragment(bodyBuilder =>
								{
									bodyBuilder.OpenComponent<EmailSecuritySection>(51);
									bodyBuilder.AddComponentParameter(52, "Model", _model.UserModel);
									bodyBuilder.CloseComponent();
								}));
								formBuilder.CloseComponent();
							}

							// The setup letters panel is always shown and takes the user model's
							// Location as its LocationId.
							formBuilder.OpenComponent<CollapsedPanel>(53);
							formBuilder.AddAttribute(54, "Header", new RenderFragment(headerBuilder =>
							{
								headerBuilder.AddContent(55, LocalizationHelper.Localize<Create>(this, "Section.SetupLetters"));
							}));
							formBuilder.AddAttribute(56, "Body", new RenderFragment(bodyBuilder =>
							{
								bodyBuilder.OpenComponent<SetupLettersSection>(57);
								bodyBuilder.AddComponentParameter(58, "Model", _model.UserModel);
								bodyBuilder.AddComponentParameter(59, "OrgItemId", OrgItemId);
								bodyBuilder.AddComponentParameter(60, "LocationId", _model.UserModel.Location);
								bodyBuilder.CloseComponent();
							}));
							formBuilder.CloseComponent();
							formBuilder.AddMarkupContent(61, "\r\n                    ");
							formBuilder.OpenComponent<SubmitButtonsPanel>(62);
							formBuilder.AddComponentParameter(63, "ShowSaveButton", true);
							formBuilder.AddComponentParameter(64, "SaveButtonText", LocalizationHelper.Localize<Create>(this, "Button.Create"));
							// The save button requires Create access, while the page itself only
							// checks Read access.
							formBuilder.AddComponentParameter(65, "SaveAccess", (AuthAccessType?)AuthAccessType.Create);
							formBuilder.CloseComponent();
							formBuilder.AddMarkupContent(66, "\r\n                    ");
							formBuilder.OpenComponent<CustomValidationSummary>(67);
							formBuilder.CloseComponent();
						}));
						// This captured form is what OnBeforeSubmit and OnAddTypeChanged call
						// Validate on.
						countryBuilder.AddComponentReferenceCapture(68, value => _editForm = (EditForm)value);
						countryBuilder.CloseComponent();
					}));
					pageValueBuilder.CloseComponent();
				}));
				pageBuilder.CloseComponent();
			}));
			builder.CloseComponent();
		}
	}
