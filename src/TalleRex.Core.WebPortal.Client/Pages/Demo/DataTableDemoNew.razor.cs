/*
 * Code-behind state for the demo data table page, which only signed-in users can reach. It holds
 * the person-type dropdown's options, the currently selected value and a handle to the dropdown
 * element.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Demo;
using TalleRex.Core.WebPortal.Dto.Demo;
using static TalleRex.Core.WebPortal.Shared.Consts.Control;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo
{   
    [Authorize]
    [Route("/demo/data-table-new")]
    public partial class DataTableDemoNew : ComponentBase
    {
        /// <summary>
        /// Each option pairs a nullable value with its label, and value 0 acts as the placeholder
        /// prompt.
        /// </summary>
        private readonly KeyValuePair<int?, string>[] _personTypes = {
            new(0, "Select Person Type ..."),
            new(1, "Manager"),
            new(2, "Any Type"),
        };

        /// <summary>
        /// Starts at 0 so the placeholder entry shows as selected.
        /// </summary>
        private int? _selectedPersonType = 0;
        /// <summary>
        /// Blazor fills this in only after rendering, so it is unusable before OnAfterRender.
        /// </summary>
        private ElementReference _personTypeDropdown;
    }
}
