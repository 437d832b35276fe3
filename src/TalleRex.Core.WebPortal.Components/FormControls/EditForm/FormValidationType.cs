namespace TalleRex.Core.WebPortal.Components.FormControls.EditForm;

/// <summary>
/// Which rules an <see cref="EditForm"/> checks and when. The pages name the same kinds under
/// several names; each name is one of four kinds.
/// </summary>
public enum FormValidationType
{
    /// <summary>
    /// The model's FluentValidation validator (the <c>IValidator&lt;TModel&gt;</c> that the client registers)
    /// checks a field when it changes and the whole model on submit. The default.
    /// </summary>
    Full = 0,
    Standard = Full,
    Complete = Full,
    Client = Full,
    FluentAsync = Full,
    Shallow = Full,
    Tooltip = Full,
    FormWithOneElementAtTime = Full,

    /// <summary>
    /// The model's FluentValidation validator checks the whole model only on submit or on
    /// <see cref="EditForm.Validate"/>; a field change does not show messages.
    /// </summary>
    OnSubmit = 1,
    Explicit = OnSubmit,

    /// <summary>
    /// The model's data annotations, checked by ASP.NET Core's own EditContext validation.
    /// </summary>
    DataAnnotations = 2,
    Blazor = DataAnnotations,
    EditContext = DataAnnotations,
    ObjectGraph = DataAnnotations,

    /// <summary>
    /// Nothing is checked: every submit is valid.
    /// </summary>
    None = 3
}
