namespace TalleRex.EnterpriseServer.Base.Virtualization;

/// <summary>
/// One setting of a <see cref="VmTemplate"/> (VmTemplateValues row): the value as text and whether
/// the end user may change it.
/// </summary>
public class VmTemplateParameter
{
    public VmTemplateParameterKey Key { get; set; }
    public string Value { get; set; }
    public bool AllowUserControl { get; set; }
}
