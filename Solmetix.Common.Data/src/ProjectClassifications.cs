/*
 * Holds the list of project classifications as XmlData. The list is null until assigned, and the
 * getter returns the stored list itself, so callers' changes to it show up here.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using Solmetix.Common.Utilities;

namespace Solmetix.Common.Data
{
    public class ProjectClassifications : XmlData
    {
        #region Member Data
        protected List<ProjectClassification> mProjectClassificationList;
        #endregion

        #region Construction
        public ProjectClassifications() : base() { }
        #endregion

        #region Properties
        public List<ProjectClassification> ProjectClassificationList
        {
            get { return mProjectClassificationList; }
            set { mProjectClassificationList = value; }
        }
        #endregion

    }
}
