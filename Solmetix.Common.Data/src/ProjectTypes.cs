/*
 * Wraps a list of project types for serialization. The list starts null and is only assigned
 * through ProjectTypeList.
 */
using System.Collections.Generic;
using System.Windows.Markup;
using System.Xml.Serialization;

using Solmetix.Common.Utilities;

namespace Solmetix.Common.Data
{
    public class ProjectTypes : XmlData
    {
        protected List<ProjectType> mProjectTypeList;

        public ProjectTypes()
        {
        }

        public List<ProjectType> ProjectTypeList
        {
            get { return mProjectTypeList; }
            set { mProjectTypeList = value; }
        }
    }
}
