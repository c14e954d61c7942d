using System;
using System.Runtime.InteropServices;

// 
// This file contains selected interfaces and coclasses defined in external type libraries (for example TLBs
// compiled from interfaces defined in IDL files). The types below are those interfaces and types that your
// application types derive from or otherwise make use of. Interface and type definitions that are completely
// unused in your types are excluded from this file.
// 

#pragma warning disable 108
// Microsoft Outlook 14.0 Object Library
namespace Microsoft.Office.Interop.Outlook {
    #region Interfaces

    /// <summary>
    /// Embedded interop type: the Guid and TypeIdentifier must match the Outlook type library, or
    /// COM casts fail.
    /// </summary>
    [ComImport()]
    [Guid("00063001-0000-0000-C000-000000000046")]
    [TypeIdentifier("4529cdb1-e09d-44cd-879d-e65f9b2b1908", "Microsoft.Office.Interop.Outlook._Appli" +
        "cation")]
    public interface _Application {
        /// <summary>
        /// DispIds must match the type library because calls go through them.
        /// </summary>
        [DispId(275)]
        void Quit();

        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(272)]
        NameSpace GetNamespace([In, MarshalAs(UnmanagedType.BStr)] string Type);
    }
    
    [ComImport()]
    [Guid("00063006-0000-0000-C000-000000000046")]
    [TypeIdentifier("033d6b7f-19ce-4efe-b17c-80a929ffb81b", "Microsoft.Office.Interop.Outlook.MAPIF" +
        "older")]
    public interface MAPIFolder {
        /// <summary>
        /// Only the members used here are declared; others would need their own DispId from the
        /// library.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(12544)]
        Items Items { get; }
    }
    #endregion
}
