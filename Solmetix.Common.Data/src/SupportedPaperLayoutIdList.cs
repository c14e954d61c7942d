/*
 * A separate named list type for paper layout Guids that adds no behaviour to List<Guid>.
 */
using System;
using System.Collections.Generic;

namespace Solmetix.Common.Data
{
    public class SupportedPaperLayoutIdList : List<Guid>
    {
        public SupportedPaperLayoutIdList()
            : base()
        {
        }
    }
}
