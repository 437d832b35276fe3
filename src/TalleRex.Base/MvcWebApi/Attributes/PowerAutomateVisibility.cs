namespace TalleRex.Base.MvcWebApi.Attributes
{
    /// <summary>
    /// Power Automate visibility of an action or field; PowerAutomateFilter writes the lower-cased
    /// name as <c>x-ms-visibility</c>.
    /// </summary>
    public enum PowerAutomateVisibility
    {
        Standard,
        Important,
        Advanced,
        Internal
    }
}
