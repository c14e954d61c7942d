using System;

// The rest of the Outlook object model that the contact import calls: only those members, declared
// from their callers. They are plain interfaces; the Outlook type library that would give their COM
// identities is not in the tree.
namespace Microsoft.Office.Interop.Outlook {
    public interface Application : _Application {
    }

    public interface NameSpace {
        Store DefaultStore { get; }

        void Logon(string profile, string password, bool showDialog, bool newSession);

        void Logoff();

        /// <summary>
        /// Lets the user choose a folder; null when the user cancels.
        /// </summary>
        MAPIFolder PickFolder();
    }

    public interface Store {
        string DisplayName { get; }
    }

    public interface Items {
        int Count { get; }

        /// <summary>
        /// One-based.
        /// </summary>
        object this[int index] { get; }

        Items Restrict(string filter);
    }

    public interface ContactItem {
        string FirstName { get; }
        string MiddleName { get; }
        string LastName { get; }
        string Title { get; }
        string Suffix { get; }
        string JobTitle { get; }
        string CompanyName { get; }
        string HomeAddressStreet { get; }
        string HomeAddressCity { get; }
        string HomeAddressState { get; }
        string HomeAddressPostalCode { get; }
        string HomeAddressCountry { get; }
        string BusinessTelephoneNumber { get; }
        string HomeTelephoneNumber { get; }
        string BusinessFaxNumber { get; }
        string HomeFaxNumber { get; }
        string Body { get; }
        string BusinessAddressStreet { get; }
        string BusinessAddressCity { get; }
        string BusinessAddressState { get; }
        string BusinessAddressPostalCode { get; }
        string BusinessAddressCountry { get; }
        string Email1Address { get; }
        string Email2Address { get; }
        string PagerNumber { get; }
        string MobileTelephoneNumber { get; }
        string WebPage { get; }
        string Spouse { get; }
        string Children { get; }
        DateTime Birthday { get; }
        DateTime Anniversary { get; }
        DateTime LastModificationTime { get; }
    }
}
