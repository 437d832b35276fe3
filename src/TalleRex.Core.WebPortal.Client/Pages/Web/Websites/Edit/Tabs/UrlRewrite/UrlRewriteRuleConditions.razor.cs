/*
 * Keeps an editable working copy of a URL rewrite rule's conditions for a table, taken from the
 * bound rule on first initialization and whenever a different rule object is passed in. The add,
 * delete and move handlers change only that list and then reload the table. Reading Conditions
 * writes the list back onto the rule, leaving out rows whose Input is empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Web;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.UrlRewrite
{
    public partial class UrlRewriteRuleConditions : ComponentBase
    {
        [Parameter] public UrlRewriteRuleUi UrlRewriteRule { get; set; }
        [Parameter] public bool ModernLayout { get; set; }

        private ISimpleTable _table;
        private List<UrlRewriteConditionUi> _conditions;
        /// <summary>
        /// Compared by reference, so only a different rule object resets the list; edits inside the
        /// same rule object do not.
        /// </summary>
        private UrlRewriteRuleUi _prevUrlRewriteRule;

        public UrlRewriteRuleUi Conditions
        {
            get
            {
                if (_conditions == null || UrlRewriteRule == null) return null;
                // The getter changes the bound rule on every read; for example, three rows with
                // one empty Input leave an array of two on the rule.
                UrlRewriteRule.Conditions = _conditions.Where(c => !string.IsNullOrEmpty(c.Input)).ToArray();
                return UrlRewriteRule;
            }
        }

        protected override void OnInitialized()
        {
            _prevUrlRewriteRule = UrlRewriteRule;

            // The copy into a List lets rows change without touching the rule's array until
            // Conditions is read; a null rule or null conditions gives an empty list.
            _conditions = UrlRewriteRule?.Conditions?.ToList() ?? new List<UrlRewriteConditionUi>();
            
            base.OnInitialized();
        }

        protected override void OnParametersSet()
        {
            if (UrlRewriteRule != _prevUrlRewriteRule)
            {
                _prevUrlRewriteRule = UrlRewriteRule;
                _conditions = UrlRewriteRule?.Conditions?.ToList() ?? new List<UrlRewriteConditionUi>();

                // The table reference is null until the table has rendered, so a reload is only
                // requested once it exists.
                if (_table != null)
                {
                    InvokeAsync(() => _table.Reload());
                }
            }

            base.OnParametersSet();
        }

        private async Task AddRow()
        {
            if (_conditions == null) return;

            // New rows default to pattern matching that ignores case.
            _conditions.Add(new UrlRewriteConditionUi { MatchType = UrlRewriteConditionMatchTypesUi.IsPattern, IgnoreCase = true });
            await _table.Reload();
        }

        private async Task DeleteRow(UrlRewriteConditionUi condition)
        {
            if (_conditions == null) return;

            _conditions.Remove(condition);
            await _table.Reload();
        }

        private async Task MoveRowUp(UrlRewriteConditionUi condition)
        {
            if (_conditions == null) return;

            // The row swaps places with its neighbour above; for example, a row at index 2 trades
            // places with the row at index 1.
            var currentIndex = _conditions.IndexOf(condition);
            var tmp = _conditions[currentIndex];
            _conditions[currentIndex] = _conditions[currentIndex - 1];
            _conditions[currentIndex - 1] = tmp;

            await _table.Reload();
        }

        private async Task MoveRowDown(UrlRewriteConditionUi condition)
        {
            if (_conditions == null) return;

            var currentIndex = _conditions.IndexOf(condition);
            var tmp = _conditions[currentIndex];
            _conditions[currentIndex] = _conditions[currentIndex + 1];
            _conditions[currentIndex + 1] = tmp;

            await _table.Reload();
        }

        /// <summary>
        /// Returns true for every match type other than IsPattern and IsNotPattern, including null.
        /// </summary>
        private static bool IsPatternDisabled(UrlRewriteConditionMatchTypesUi? conditionType) => 
            conditionType != UrlRewriteConditionMatchTypesUi.IsPattern && conditionType != UrlRewriteConditionMatchTypesUi.IsNotPattern;
    }
}
