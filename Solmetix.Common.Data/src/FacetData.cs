/*
 * Groups a list of layers and a set of guideline data under one facet, built on BaseData. The
 * default constructor gives an empty layer list and new guidelines. The copy constructor lets
 * BaseData copy its part, then Copy(FacetData) gives the new facet its own layer list and its own
 * GuideLineData, both built from the source's.
 */
using Solmetix.Common.Utilities;

namespace Solmetix.Common.Data
{
    public class FacetData : BaseData
    {
        #region Constructors

        public FacetData() 
        {
            mChildren = new LayerDataList();
            mGuidelineData = new GuideLineData();
        }

        public FacetData(FacetData iData) : base (iData) { Copy(iData); }

        #endregion Constructors



        #region Copy

        protected void Copy(FacetData iData)
        {
            mChildren = new LayerDataList(iData.Children);
            mGuidelineData = new GuideLineData(iData.mGuidelineData);
        }

        #endregion Copy



        #region Attributes

        protected LayerDataList mChildren;
        protected GuideLineData mGuidelineData;

        #endregion Attributes



        #region Accessors

        public LayerDataList Children
        {
            get { return mChildren; }
            set { mChildren = value; }
        }
        public GuideLineData GuidelineData
        {
            get { return mGuidelineData; }
            set { mGuidelineData = value; }
        }

        #endregion Accessors
    }
}
