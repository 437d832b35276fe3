using TalleRex.Providers.Base.Intune.Base;

namespace TalleRex.Providers.Base.Intune.Configs;

/// <summary>
/// The configuration of one kind of Intune app: the Graph OData type it is created as, and the
/// platform and kind it stands for.
/// </summary>
public interface IIntuneAppConfig
{
    string ODataType { get; }
    IntuneAppOs Os { get; }
    IntuneAppType Type { get; }
}
