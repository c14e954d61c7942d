/*
 * A plain settings record for a project classification: its id, display name and description,
 * whether it allows blank or template creation, whether it matches a project type, and which
 * project type it is tied to. Each property only reads and writes its protected backing field. Ids
 * start as Guid.Empty and strings start empty.
 */
using System;
using System.Xml.Serialization;

namespace Solmetix.Common.Data
{
    public class ProjectClassification
    {
        #region Member Data
        protected Guid mId = Guid.Empty;
        protected string mFriendlyName = String.Empty;
        protected string mDescription = String.Empty;
        protected bool mSupportsBlankCreation;
        protected bool mSupportsTemplateCreation;
        protected bool mMatchesProjectType;
        protected Guid mAssociatedProjectTypeId = Guid.Empty;
        /// <summary>
        /// This class does not keep this object in sync with mAssociatedProjectTypeId; the two are
        /// set independently.
        /// </summary>
        protected ProjectType mAssociatedProjectType;

        #endregion

        #region Construction
        public ProjectClassification() : base() { }
        #endregion

        #region Properties

        public Guid Id
        {
            get { return mId; }
            set { mId = value; }
        }

        public string FriendlyName
        {
            get { return mFriendlyName; }
            set { mFriendlyName = value; }
        }

        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        public bool SupportsBlankCreation
        {
            get { return mSupportsBlankCreation; }
            set { mSupportsBlankCreation = value; }
        }

        public bool SupportsTemplateCreation
        {
            get { return mSupportsTemplateCreation; }
            set { mSupportsTemplateCreation = value; }
        }

        public bool MatchesProjectType
        {
            get { return mMatchesProjectType; }
            set { mMatchesProjectType = value; }
        }

        public Guid AssociatedProjectTypeId
        {
            get { return mAssociatedProjectTypeId; }
            set { mAssociatedProjectTypeId = value; }
        }

        /// <summary>
        /// Kept out of XML, so only AssociatedProjectTypeId is saved. After loading, this stays
        /// null until something resolves the project type from the id and assigns it.
        /// </summary>
        [XmlIgnore]
        public ProjectType AssociatedProjectType
        {
            get { return mAssociatedProjectType; }
            set { mAssociatedProjectType = value; }
        }
        #endregion

    }
}
