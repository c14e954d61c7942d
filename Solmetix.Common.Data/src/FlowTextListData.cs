/*
 * A list of FlowTextData items, with a public parameterless constructor.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Solmetix.Common.Data
{
    public class FlowTextListData : List<FlowTextData>
    {
        public FlowTextListData()
        {
        }
    }
}
