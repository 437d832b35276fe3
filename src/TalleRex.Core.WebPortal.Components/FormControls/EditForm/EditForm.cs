using System.Collections;
using FluentValidation;
using FluentValidation.Internal;
using FluentValidation.Results;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.FormControls.EditForm;

/// <summary>
/// The portal's form: ASP.NET Core's EditForm over an <see cref="Microsoft.AspNetCore.Components.Forms.EditContext"/>,
/// checked by the model's FluentValidation validator (<c>IValidator&lt;TModel&gt;</c>, as the clients'
/// <c>AddValidators()</c> register them) or by the kind that <see cref="ValidationType"/> names.
/// </summary>
public class EditForm : ComponentBase, IDisposable
{
    #region Properties

    [Inject]
    private IServiceProvider Services { get; set; } = default!;

    /// <summary>
    /// The edited object; a new object gets a new EditContext.
    /// </summary>
    [Parameter]
    public object? Model { get; set; }

    /// <summary>
    /// The form's EditContext: the one supplied instead of <see cref="Model"/>, or the one made for it.
    /// </summary>
    [Parameter]
    public EditContext? EditContext
    {
        get => _editContext;
        set => _suppliedEditContext = value;
    }

    [Parameter]
    public RenderFragment<EditContext>? ChildContent { get; set; }

    [Parameter]
    public FormValidationType ValidationType { get; set; }

    /// <summary>
    /// Runs on every submit instead of the validation; the handler validates when it needs to.
    /// </summary>
    [Parameter]
    public EventCallback<EditContext> OnSubmit { get; set; }

    [Parameter]
    public EventCallback<EditContext> OnValidSubmit { get; set; }

    [Parameter]
    public EventCallback<EditContext> OnInvalidSubmit { get; set; }

    /// <summary>
    /// Turns a failure's property path into the path of the field that shows it
    /// (e.g. <c>prop =&gt; prop.Replace(".Value", "")</c>).
    /// </summary>
    [Parameter]
    public Func<string, string>? ValidationPropertyMapper { get; set; }

    /// <summary>
    /// Options of each FluentValidation run, e.g. the rule sets to include.
    /// </summary>
    [Parameter]
    public Action<ValidationStrategy<object>>? ValidationStrategyOptions { get; set; }

    /// <summary>
    /// <see langword="false" /> renders nothing.
    /// </summary>
    [Parameter]
    public bool Visible { get; set; } = true;

    /// <summary>
    /// <see langword="true" /> shows a spinner in place of the form's content.
    /// </summary>
    [Parameter]
    public bool IsLoading { get; set; }

    /// <summary>
    /// The form element's id, so that buttons outside it can submit it.
    /// </summary>
    [Parameter]
    public string? Id { get; set; }

    /// <summary>
    /// Classes of the form element, before those of a <c>class</c> attribute.
    /// </summary>
    [Parameter]
    public string? FormClass { get; set; }

    [Parameter(CaptureUnmatchedValues = true)]
    public IReadOnlyDictionary<string, object>? AdditionalAttributes { get; set; }

    #endregion

    #region Fields

    private EditContext? _suppliedEditContext;
    private EditContext? _editContext;
    private FormValidationType _attachedType;
    private ValidationMessageStore? _messages;
    private IDisposable? _dataAnnotations;
    // Set while Validate() has already run the validator asynchronously, so the synchronous
    // handler of EditContext.Validate() does not run it again.
    private bool _validatedAsync;

    #endregion

    #region Methods

    protected override void OnParametersSet()
    {
        if ((_suppliedEditContext == null) == (Model == null))
            throw new InvalidOperationException($"{nameof(EditForm)} requires a {nameof(Model)} parameter, or an {nameof(EditContext)} parameter, but not both.");

        var context = _suppliedEditContext
            ?? (_editContext != null && ReferenceEquals(_editContext.Model, Model) ? _editContext : new EditContext(Model!));
        if (ReferenceEquals(context, _editContext) && _attachedType == ValidationType)
            return;

        Detach();
        _editContext = context;
        Attach();
    }

    /// <summary>
    /// Checks the whole model, shows its messages and tells whether it has none.
    /// </summary>
    public async Task<bool> Validate()
    {
        if (_editContext == null)
            return false;
        if (_attachedType == FormValidationType.None)
            return true;
        if (_messages != null)
        {
            var validator = FindValidator();
            ShowAll(validator == null ? null : await validator.ValidateAsync(CreateValidationContext()));
        }

        // EditContext.Validate() also runs the other validators attached to the context.
        _validatedAsync = true;
        try
        {
            return _editContext.Validate();
        }
        finally
        {
            _validatedAsync = false;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!Visible || _editContext == null)
            return;

        var attributes = AdditionalAttributes != null ? new Dictionary<string, object>(AdditionalAttributes) : new Dictionary<string, object>();
        var classes = string.Join(" ", new[] { FormClass, attributes.GetValueOrDefault("class") as string }.Where(o => !string.IsNullOrWhiteSpace(o)));
        attributes.Remove("class");
        if (classes.Length > 0)
            attributes["class"] = classes;
        if (Id != null)
            attributes["id"] = Id;

        builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.EditForm>(0);
        builder.AddMultipleAttributes(1, attributes);
        builder.AddComponentParameter(2, nameof(EditContext), _editContext);
        builder.AddComponentParameter(3, nameof(OnSubmit), EventCallback.Factory.Create<EditContext>(this, HandleSubmitAsync));
        builder.AddComponentParameter(4, nameof(ChildContent), (RenderFragment<EditContext>)(context => content =>
        {
            if (IsLoading)
            {
                content.OpenComponent<Spinner>(0);
                content.CloseComponent();
            }
            else
            {
                content.AddContent(1, ChildContent, context);
            }
        }));
        builder.CloseComponent();
    }

    private async Task HandleSubmitAsync(EditContext context)
    {
        if (OnSubmit.HasDelegate)
        {
            await OnSubmit.InvokeAsync(context);
            return;
        }

        if (await Validate())
            await OnValidSubmit.InvokeAsync(context);
        else
            await OnInvalidSubmit.InvokeAsync(context);
    }

    private void Attach()
    {
        _attachedType = ValidationType;
        switch (ValidationType)
        {
            case FormValidationType.None:
                break;
            case FormValidationType.DataAnnotations:
                _dataAnnotations = _editContext!.EnableDataAnnotationsValidation(Services);
                break;
            default:
                _messages = new ValidationMessageStore(_editContext!);
                _editContext!.OnValidationRequested += OnValidationRequested;
                if (ValidationType == FormValidationType.Full)
                    _editContext.OnFieldChanged += OnFieldChanged;
                break;
        }
    }

    private void Detach()
    {
        _dataAnnotations?.Dispose();
        _dataAnnotations = null;
        if (_editContext == null || _messages == null)
            return;
        _editContext.OnValidationRequested -= OnValidationRequested;
        _editContext.OnFieldChanged -= OnFieldChanged;
        _messages.Clear();
        _messages = null;
        _editContext.NotifyValidationStateChanged();
    }

    private void OnValidationRequested(object? sender, ValidationRequestedEventArgs e)
    {
        if (_validatedAsync)
            return;
        var validator = FindValidator();
        ShowAll(validator?.Validate(CreateValidationContext()));
    }

    private async void OnFieldChanged(object? sender, FieldChangedEventArgs e)
    {
        var validator = FindValidator();
        if (validator == null)
            return;
        var context = _editContext;
        var result = await validator.ValidateAsync(CreateValidationContext());
        // The form may have moved on to another model while the validator ran.
        if (!ReferenceEquals(context, _editContext) || _messages == null)
            return;

        _messages.Clear(e.FieldIdentifier);
        foreach (var failure in result.Errors)
        {
            if (ToFieldIdentifier(failure.PropertyName).Equals(e.FieldIdentifier))
                _messages.Add(e.FieldIdentifier, failure.ErrorMessage);
        }
        _editContext.NotifyValidationStateChanged();
    }

    private void ShowAll(ValidationResult? result)
    {
        _messages!.Clear();
        foreach (var failure in result?.Errors ?? [])
            _messages.Add(ToFieldIdentifier(failure.PropertyName), failure.ErrorMessage);
        _editContext!.NotifyValidationStateChanged();
    }

    private IValidator? FindValidator()
        => Services.GetService(typeof(IValidator<>).MakeGenericType(_editContext!.Model.GetType())) as IValidator;

    private ValidationContext<object> CreateValidationContext()
        => ValidationContext<object>.CreateWithOptions(_editContext!.Model, options => ValidationStrategyOptions?.Invoke(options));

    /// <summary>
    /// Finds the object and property that a failure's path ("Address.Lines[1].Text") names, starting
    /// at the model; a path that cannot be followed stays a field of the model.
    /// </summary>
    private FieldIdentifier ToFieldIdentifier(string propertyPath)
    {
        var model = _editContext!.Model;
        var path = ValidationPropertyMapper?.Invoke(propertyPath ?? string.Empty) ?? propertyPath ?? string.Empty;
        var parts = path.Split('.');
        object? owner = model;
        for (var i = 0; i < parts.Length - 1 && owner != null; i++)
            owner = Step(owner, parts[i]);

        return owner == null ? new FieldIdentifier(model, path) : new FieldIdentifier(owner, parts[^1]);
    }

    private static object? Step(object owner, string part)
    {
        var bracket = part.IndexOf('[');
        var name = bracket < 0 ? part : part[..bracket];
        var value = owner.GetType().GetProperty(name)?.GetValue(owner);
        if (bracket < 0 || value == null)
            return value;

        var index = part[(bracket + 1)..part.IndexOf(']')];
        return value switch
        {
            IDictionary dictionary => dictionary[index],
            IEnumerable items when int.TryParse(index, out var n) => items.Cast<object?>().ElementAtOrDefault(n),
            _ => null
        };
    }

    public void Dispose() => Detach();

    #endregion
}
