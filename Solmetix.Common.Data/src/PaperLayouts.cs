/*
 * Holds the paper layouts read as XmlData; ResolveIds links each layout to its facet layouts by
 * looking up their stored ids.
 */
using System;
using System.Collections.Generic;
using Solmetix.Common.Utilities;

namespace Solmetix.Common.Data
{
    public class PaperLayouts : XmlData
    {
        #region Attributes

        protected List<PaperLayout> mPaperLayoutList;

        #endregion Attributes

        #region Constructors

        public PaperLayouts()
        {
        }
        #endregion Constructors

        #region Accessors

        public List<PaperLayout> PaperLayoutList
        {
            get { return mPaperLayoutList; }
            set { mPaperLayoutList = value; }
        }

        #endregion Accessors

        #region Process Data Methods

        /// <summary>
        /// PaperLayoutList must be set before this call, and every id must be a key in the
        /// dictionary, or the indexer throws. Each layout's FacetLayouts is replaced by a new list
        /// in the same order as its FacetLayoutIdList.
        /// </summary>
        public void ResolveIds(Dictionary<Guid, FacetLayout> iFacetLayoutDictionary)
        {
            List<FacetLayout> tmpFacetLayoutList;
            foreach(PaperLayout tmpPaperLayout in mPaperLayoutList)
            {
                tmpFacetLayoutList = new List<FacetLayout>();
                foreach(Guid facetLayoutId in tmpPaperLayout.FacetLayoutIdList)
                {
                    tmpFacetLayoutList.Add(iFacetLayoutDictionary[facetLayoutId]);
                }
                tmpPaperLayout.FacetLayouts = tmpFacetLayoutList;
            }
        }

        #endregion Process Data Methods
    }


}
