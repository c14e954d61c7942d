/*
 * Adds a list of child elements to DesignElementData and gives each copy a list of its own. The
 * copy constructor lets the base copy its own state, then Copy(ContainerData) builds a new
 * DesignElementDataList from the source's children.
 */
namespace Solmetix.Common.Data
{
    public class ContainerData : DesignElementData
    {
        #region Constructors

        public ContainerData() 
		{
			mChildren = new DesignElementDataList();
		}

        public ContainerData(ContainerData iData) : base(iData) { Copy(iData); }

        #endregion Constructors



        #region Copy

        protected void Copy(ContainerData iData)
        {
            mChildren = new DesignElementDataList(iData.Children);
        }

        #endregion Copy



        #region Attributes

        protected DesignElementDataList mChildren;

        public DesignElementDataList Children
        {
            get { return mChildren; }
            set { mChildren = value; }
        }

        #endregion Attributes



        #region Methods

        /// <summary>
        /// Overrides the base Copy so that a copied ContainerData keeps its children.
        /// </summary>
        public override DesignElementData Copy()
        {
            return new ContainerData(this);
        }

        #endregion Methods
    }
}
