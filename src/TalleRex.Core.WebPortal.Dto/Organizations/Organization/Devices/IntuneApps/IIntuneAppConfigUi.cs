/*
 * Read-only description of an Intune app configuration: its OData type string, target
 * IntuneAppOsUi and IntuneAppTypeUi, all with getters only.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.WinApp;
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;

public interface IIntuneAppConfigUi
{
    public string ODataType { get; }
    public IntuneAppOsUi Os { get; }
    public IntuneAppTypeUi Type { get; }
}
