/*
 * Holds native pointers to a font server, a database, a mapping, an export file and the parts of a
 * file path, plus settings and a page list for oversize calendar projects. Its helpers walk linked
 * lists of page objects depth first. Entries of the component, frame, group and iGroup types are
 * searched through their own pdwGroupData list, and every other entry is treated as a leaf.
 * GetZLayer calls GetCountInGroupedItem to step over a whole group that does not hold the target.
 */
using System;
using System.Linq;

namespace Tps23Exporter
{
    public unsafe partial class CTps23Exporter : IDisposable
    {
        private FontServer* m_FontServer;
        private PMGDatabase* m_Database;
        private DatabaseMapping* m_Mapping;
        private CStdioFile* m_ExportFile;
        private ATL.CString* m_FileDrive;
        private ATL.CString* m_FileDirectory;
        private ATL.CString* m_FileName;
        private ATL.CString* m_FileRealExt;
        private ATL.CString* m_FileNameAndPath;
        private bool m_IsOversizeCalendarProject;
        private int m_PageHeight;
        private int m_TopMargin;
        private CDWordArray* m_OversizeCalendarPages;
        private int m_TempImageIndex;

        public CTps23Exporter()
        {
            this.m_IsOversizeCalendarProject = false;
            this.m_PageHeight = 0;
            this.m_TopMargin = 0;
            this.m_TempImageIndex = 0;
            // Raw storage is allocated first and the array is then built in place. If building it
            // throws, the flag stays false and the finally block hands the raw block to the unwind
            // delete helper, so the storage is not leaked.
            CDWordArray* dwordArray = (CDWordArray*)Module1.@new(20u);
            CDWordArray* constructedArray = null;
            bool constructed = false;
            try
            {
                // When the allocation returns null, nothing is built but the flag is still set, so
                // m_OversizeCalendarPages ends up null.
                if (dwordArray != null)
                {
                    constructedArray = Module1.ConstructDWordArray(dwordArray);
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Module1.___CxxCallUnwindDelDtor((delegate*<void*, void>)(&Module1.DeleteDWordArray), (void*)dwordArray);
                }
            }
            this.m_OversizeCalendarPages = constructedArray;
        }

        /// <summary>
        /// Returns the ZLayer of theObject as far as pList is concerned (counting from the top)
        /// If the item is not found it returns -1
        /// </summary>
        private int GetZLayer(PageObject* theObject, ObjectList* pList)
        {
            // j counts the leaves that come before the target in depth-first order. For [A,
            // Group{B, C}, D] and target D: A makes j=1, the group adds 2, and the result is 3.
            // For target C the result is 1 (A) plus 1 inside the group, which is 2.
            int j = 0;
            PageObject* pPO = pList->pHead;
            while (pPO != null)
            {
                switch (pPO->lObject.eObj_Type)
                {
                    // Container entries are never compared with theObject themselves, so passing a
                    // group as the target gives -1.
                    case PageObject_Type.eObj_Component:
                    case PageObject_Type.eObj_Frame:
                    case PageObject_Type.eObj_Group:
                    case PageObject_Type.eObj_iGroup:
                        // The recursive result is the target's offset inside the group, so it is
                        // added to the leaves counted so far.
                        int i = this.GetZLayer(theObject, &pPO->pdwGroupData);
                        if (i != -1)
                        {
                            j += i;
                            return j;
                        }
                        // A group that does not hold the target still adds all of its nested
                        // leaves, which keeps later positions correct.
                        j += this.GetCountInGroupedItem(&pPO->pdwGroupData);
                        break;
                    default:
                        if (pPO == theObject)
                        {
                            return j;
                        }
                        j++;
                        break;
                }
                pPO = pPO->pdwNext;
            }
            return -1;
        }

        /// <summary>
        /// Returns the number of non-group items in pList, counting the items inside groups
        /// </summary>
        private int GetCountInGroupedItem(ObjectList* pList)
        {
            // Containers add nothing themselves, only their nested leaves, so an empty list or an
            // empty group adds 0.
            int count = 0;
            PageObject* pPO = pList->pHead;
            while (pPO != null)
            {
                switch (pPO->lObject.eObj_Type)
                {
                    case PageObject_Type.eObj_Component:
                    case PageObject_Type.eObj_Frame:
                    case PageObject_Type.eObj_Group:
                    case PageObject_Type.eObj_iGroup:
                        count += this.GetCountInGroupedItem(&pPO->pdwGroupData);
                        break;
                    default:
                        count++;
                        break;
                }
                pPO = pPO->pdwNext;
            }
            return count;
        }

        /// <summary>
        /// Finds a component object from a list
        /// </summary>
        private ComponentObject* FindComponentObject(int lComponent, ObjectList* pList)
        {
            // The first match in depth-first order wins. Only non-container entries are compared
            // by lProject_ID. Entries of the four container types, eObj_Component included, are
            // searched inside, but their own ids are never compared.
            PageObject* pPO = pList->pHead;
            while (pPO != null)
            {
                switch (pPO->lObject.eObj_Type)
                {
                    case PageObject_Type.eObj_Component:
                    case PageObject_Type.eObj_Frame:
                    case PageObject_Type.eObj_Group:
                    case PageObject_Type.eObj_iGroup:
                        ComponentObject* pCO = this.FindComponentObject(lComponent, &pPO->pdwGroupData);
                        if (pCO != null)
                        {
                            return pCO;
                        }
                        break;
                    default:
                        if (pPO->lObject.lProject_ID == lComponent)
                        {
                            // The matching leaf is reinterpreted as a ComponentObject pointer
                            // whatever its actual type is.
                            return (ComponentObject*)((void*)pPO);
                        }
                        break;
                }
                pPO = pPO->pdwNext;
            }
            return null;
        }

        /// <summary>
        /// Finds a frame object by its id, searching grouped items as well
        /// </summary>
        private CFrameObject* FindFrameObject(int lFrame, ObjectList* pList)
        {
            // Only picture, fit picture, background and fit background entries can match. Entries
            // of any other non-container type are skipped without a comparison.
            PageObject* pPO = pList->pHead;
            while (pPO != null)
            {
                switch (pPO->lObject.eObj_Type)
                {
                    case PageObject_Type.eObj_Picture:
                    case PageObject_Type.eObj_Fit_Picture:
                    case PageObject_Type.eObj_Background:
                    case PageObject_Type.eObj_Fit_Background:
                        if (pPO->lObject.lProject_ID == lFrame)
                        {
                            return (CFrameObject*)((void*)pPO);
                        }
                        break;
                    case PageObject_Type.eObj_Component:
                    case PageObject_Type.eObj_Frame:
                    case PageObject_Type.eObj_Group:
                    case PageObject_Type.eObj_iGroup:
                        // A hit inside a nested list returns at once, and a miss goes on to the
                        // next sibling.
                        CFrameObject* pCFO = this.FindFrameObject(lFrame, &pPO->pdwGroupData);
                        if (pCFO != null)
                        {
                            return pCFO;
                        }
                        break;
                }
                pPO = pPO->pdwNext;
            }
            return null;
        }


        // Disposable stuff

        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Native resources are released through ReleaseResources only when disposing is true.
            // A call with false does nothing.
            if (disposing)
            {
                this.ReleaseResources();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // The resources have already been released here, so the finalizer is suppressed.
            GC.SuppressFinalize(this);
        }
    }
}
