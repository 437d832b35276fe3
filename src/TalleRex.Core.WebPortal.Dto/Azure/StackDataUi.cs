/*
 * One named series of doubles in a stacked chart.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Azure
{
    public class StackDataUi
    {
        public string StackName { get; set; }
        public List<double> Data { get; set; }
    }
}
