/*
 * A named List of FacetData that adds nothing beyond the base list.
 */
using System.Collections.Generic;

namespace Solmetix.Common.Data
{
    public class FacetDataList : List<FacetData>
    {
        public FacetDataList() { }
    }
}
