/*
 * Holds a list of month-grid identifiers and a default month-grid description, with a copy
 * constructor that duplicates both rather than sharing them.
 */
using System.Collections.Generic;

namespace Solmetix.Common.Data
{
    public class CalendarControllerData : BaseData
    {
        protected List<System.Guid> mMonthGridIds;
        protected MonthGridData mDefaultData;

        public CalendarControllerData()
        {
            mMonthGridIds = new List<System.Guid>();
        }

        public CalendarControllerData(MonthGridData iDefaultData)
        {
            mMonthGridIds = new List<System.Guid>();
            mDefaultData = iDefaultData;
        }

        public CalendarControllerData(CalendarControllerData iData)
        {
            Copy(iData);
        }

        public List<System.Guid> MonthGridIds
        {
            get { return mMonthGridIds; }
            set { mMonthGridIds = value; }
        }

        public MonthGridData DefaultData
        {
            get { return mDefaultData; }
            set { mDefaultData = value; }
        }

        /// <summary>
        /// Builds a new list from the source's identifiers and copies the default through
        /// MonthGridData's copy constructor, so later edits to the copy's list leave the source
        /// alone. With a null source nothing is assigned, and when this is called from the copy
        /// constructor mMonthGridIds then stays null.
        /// </summary>
        protected void Copy(CalendarControllerData iData)
        {
            if (iData != null)
            {
                mMonthGridIds = new List<System.Guid>(iData.mMonthGridIds);
                mDefaultData = new MonthGridData(iData.mDefaultData);
            }
        }
    }
}
