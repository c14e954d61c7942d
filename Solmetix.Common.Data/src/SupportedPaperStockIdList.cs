/*
 * A separate named list type for paper stock Guids that adds no behaviour to List<Guid>.
 */
using System;
using System.Collections.Generic;

namespace Solmetix.Common.Data
{
    public class SupportedPaperStockIdList : List<Guid>
    {
        public SupportedPaperStockIdList()
            : base()
        {
        }
    }
}
