/*
 * A list of design elements that can be deep-copied element by element and searched for an exact
 * element type. The copy constructor clones each element through its own Copy and drops null
 * results.
 */
using System.Collections.Generic;

namespace Solmetix.Common.Data
{
    public class DesignElementDataList : List<DesignElementData>
    {
        #region Construction
        public DesignElementDataList()
            : base()
        {
        }
        #endregion

        #region Construction
        /// <summary>
        /// Constructor
        /// </summary>
        public DesignElementDataList(DesignElementDataList iList)
            : base()
        {
            this.Copy(iList);
        }
        /// <summary>
        /// Copy
        /// </summary>
        protected void Copy(DesignElementDataList iList)
        {
            // Unlike the calendar list, a null source list is not checked for here.
            foreach (DesignElementData lDesignElementData in iList)
            {
                DesignElementData lCopy = lDesignElementData.Copy();
                if (lCopy != null)
                    this.Add(lCopy);
            }
        }
        #endregion

        public bool HasElementData<T>() where T : DesignElementData
        {
            bool hasElementData = false;

            if (this.Count > 0)
            {
                for (int i = 0; i < this.Count; i++)
                {
                    // This compares exact runtime types, so subclasses of T do not count. For
                    // example, HasElementData<DesignElementData>() is false for a list that holds
                    // only MonthGridData items.
                    if (this[i].GetType() == typeof(T))
                    {
                        hasElementData = true;
                        break;
                    }
                }
            }

            return hasElementData;
        }
    }
}
