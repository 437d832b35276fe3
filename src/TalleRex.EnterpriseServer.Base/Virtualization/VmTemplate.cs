namespace TalleRex.EnterpriseServer.Base.Virtualization;

/// <summary>
/// A stored virtual machine template (VmTemplates row). Hardware settings are not plain properties:
/// each is a <see cref="VmTemplateParameter"/> (VmTemplateValues row) reached by key through the indexer.
/// </summary>
public class VmTemplate
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string ScvmmTemplaetId { get; set; }
    public string FileTemplateName { get; set; }
    public int? HostingAddonId { get; set; }
    public int ServiceId { get; set; }
    public string OperatingSystemTemplate { get; set; }
    public string[] AvailabilitySets { get; set; }
    public string TaskId { get; set; }
    public int? LanId { get; set; }
    public string ResourcePoolId { get; set; }
    public string State { get; set; }
    public string VdiSet { get; set; }
    public List<VmTemplateParameter> Parameters { get; set; } = new List<VmTemplateParameter>();

    /// <summary>
    /// The parameter stored under <paramref name="key"/>; a key not yet present gets an empty
    /// parameter added, so callers can set Value and AllowUserControl on a new template.
    /// </summary>
    public VmTemplateParameter this[VmTemplateParameterKey key]
    {
        get
        {
            var parameter = Parameters.FirstOrDefault(p => p.Key == key);
            if (parameter == null)
            {
                parameter = new VmTemplateParameter { Key = key };
                Parameters.Add(parameter);
            }
            return parameter;
        }
    }
}
