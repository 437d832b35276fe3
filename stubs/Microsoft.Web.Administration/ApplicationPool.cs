// Stand-in for Microsoft.Web.Administration.ApplicationPool: an <add> element of system.applicationHost/applicationPools.
using System.Xml.Linq;

namespace Microsoft.Web.Administration;

public sealed class ApplicationPool : ConfigurationElement
{
    internal ApplicationPool(XElement element) : base(element) { }

    public string Name
    {
        get => (string?)Element.Attribute("name") ?? string.Empty;
        set => Element.SetAttributeValue("name", value);
    }

    public string ManagedRuntimeVersion
    {
        get => (string?)Element.Attribute("managedRuntimeVersion") ?? string.Empty;
        set => Element.SetAttributeValue("managedRuntimeVersion", value);
    }

    /// <summary>Integrated unless the "managedPipelineMode" attribute says Classic.</summary>
    public ManagedPipelineMode ManagedPipelineMode
        => Enum.TryParse<ManagedPipelineMode>((string?)Element.Attribute("managedPipelineMode"), true, out var mode) ? mode : ManagedPipelineMode.Integrated;

    /// <summary>True unless the "autoStart" attribute is false.</summary>
    public bool AutoStart => !bool.TryParse((string?)Element.Attribute("autoStart"), out var start) || start;

    /// <summary>The state recorded in the "state" attribute; Started when none is.</summary>
    public ObjectState State => Enum.TryParse<ObjectState>((string?)Element.Attribute("state"), true, out var state) ? state : ObjectState.Started;

    public ApplicationPoolProcessModel ProcessModel => new(Path(Element, "processModel"));

    /// <summary>True when the "enable32BitAppOnWin64" attribute says so.</summary>
    public bool Enable32BitAppOnWin64
    {
        get => bool.TryParse((string?)Element.Attribute("enable32BitAppOnWin64"), out var on) && on;
        set => SetAttributeValue("enable32BitAppOnWin64", value);
    }

    // No worker processes to drive: Start, Stop and Recycle record the state in the "state" attribute.
    public ObjectState Start()
    {
        Element.SetAttributeValue("state", nameof(ObjectState.Started));
        return ObjectState.Started;
    }

    public ObjectState Stop()
    {
        Element.SetAttributeValue("state", nameof(ObjectState.Stopped));
        return ObjectState.Stopped;
    }

    /// <summary>A recycle leaves the pool started.</summary>
    public ObjectState Recycle() => Start();
}
