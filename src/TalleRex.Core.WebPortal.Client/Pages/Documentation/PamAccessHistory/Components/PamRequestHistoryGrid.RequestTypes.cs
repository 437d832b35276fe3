using System.Collections.Generic;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Dto.Documentation.PamHistory;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.PamAccessHistory.Components
{
    public partial class PamRequestHistoryGrid
    {
        /// <summary>
        /// The request type filter's options, as the grid's other filters build theirs: one per kind of request
        /// (AccessRequestTypeUi), after an "All" entry of value 0.
        /// </summary>
        private void InitRequestTypeFilter()
        {
            var typesResult = new List<Select2Item>();
            foreach (var type in Enum.GetValues<AccessRequestTypeUi>())
            {
                typesResult.Add(new Select2Item(((int)type).ToString(), LocalizationHelper.Localize(type)));
            }

            typesResult.Insert(0, new Select2Item("0", Loc["AllItem_Label"]));
            RequestTypesForFilter = typesResult.ToArray();
        }
    }
}
