using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace Microsoft.Office.Interop.Outlook {
    /// <summary>
    /// Specifies the type of item.
    /// </summary>
    [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlItemType")]
    public enum OlItemType {
        
        /// <summary>
        /// A MailItem object.
        /// </summary>
        olMailItem = 0,
        
        /// <summary>
        /// An AppointmentItem object.
        /// </summary>
        olAppointmentItem = 1,
        
        /// <summary>
        /// A ContactItem object.
        /// </summary>
        olContactItem = 2,
        
        /// <summary>
        /// A TaskItem object.
        /// </summary>
        olTaskItem = 3,
        
        /// <summary>
        /// A JournalItem object.
        /// </summary>
        olJournalItem = 4,
        
        /// <summary>
        /// A NoteItem object.
        /// </summary>
        olNoteItem = 5,
        
        /// <summary>
        /// A PostItem object.
        /// </summary>
        olPostItem = 6,
        
        /// <summary>
        /// A DistListItem object.
        /// </summary>
        olDistributionListItem = 7,
        
        /// <summary>
        /// An SMSItem object.
        /// </summary>
        olMobileItemSMS = 11,
        
        /// <summary>
        /// The item has been sent as a Multimedia Message Service (MMS) message.
        /// </summary>
        olMobileItemMMS = 12,
    }
    
    /// <summary>
    /// Outlook's Application, as a program reaches it by its ProgId "Outlook.Application". Only
    /// CreateItem is declared; it is called through IDispatch, so only the DispId must match.
    /// </summary>
    [ComImport()]
    [TypeIdentifier]
    [Guid("00063001-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Application {
        
        /// <summary>
        /// A new, unsent item of the given type; for olMailItem it is a MailItem.
        /// </summary>
        [DispId(266)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateItem([In] OlItemType ItemType);
    }
    
    /// <summary>
    /// The members a mail sender sets before Send; called through IDispatch.
    /// </summary>
    [ComImport()]
    [TypeIdentifier]
    [Guid("00063034-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface MailItem {
        
        [DispId(55)]
        string Subject { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }
        
        [DispId(37120)]
        string Body { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }
        
        [DispId(63508)]
        Recipients Recipients { [return: MarshalAs(UnmanagedType.Interface)] get; }
        
        [DispId(63509)]
        Attachments Attachments { [return: MarshalAs(UnmanagedType.Interface)] get; }
        
        /// <summary>
        /// Sends the item from the account Outlook is set up with.
        /// </summary>
        [DispId(61557)]
        void Send();
    }
    
    /// <summary>
    /// Embedded COM interop type. Its members are called through IDispatch, so the GUID and the
    /// DispIds must match Outlook's type library, or late-bound calls reach the wrong member.
    /// </summary>
    [ComImport()]
    [DefaultMember("Item")]
    [Guid("0006303B-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Recipients : System.Collections.IEnumerable {
        /// <summary>
        /// Adds a recipient by name or address. The result is unresolved until Resolve is called on
        /// it.
        /// </summary>
        [DispId(111)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [SuppressMessage("Microsoft.Interoperability", "CA1402:AvoidOverloadsInComVisibleInterfaces", Justification="This method is re-exposing or Outlook method to which new overrides have been added.")]
        Recipient Add([In] [MarshalAs(UnmanagedType.BStr)] string Name);
    }
    
    /// <summary>
    /// Only Add is declared, so other members of Outlook's Attachments cannot be called through
    /// this interface.
    /// </summary>
    [ComImport()]
    [TypeIdentifier]
    [Guid("0006303C-0000-0000-C000-000000000046")]
    [DefaultMember("Item")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Attachments : System.Collections.IEnumerable {
        
        /// <summary>
        /// Source is usually a file path. The optional Type, Position and DisplayName are passed as
        /// COM variants, so Type.Missing is used to leave them out.
        /// </summary>
        [DispId(101)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Attachment Add([In] [MarshalAs(UnmanagedType.Struct)] object Source, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object Type, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object Position, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object DisplayName);
    }
    
    /// <summary>
    /// The attachment that Attachments.Add returns; no member of it is called.
    /// </summary>
    [ComImport()]
    [TypeIdentifier]
    [Guid("00063007-0000-0000-C000-000000000046")]
    public interface Attachment {
    }
    
    /// <summary>
    /// Only Resolve is declared; it is enough to check an added recipient against the address book.
    /// </summary>
    [ComImport()]
    [TypeIdentifier]
    [Guid("00063045-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Recipient {
        
        /// <summary>
        /// Returns false when the name cannot be matched to an address book entry.
        /// </summary>
        [DispId(113)]
        [SuppressMessage("Microsoft.Interoperability", "CA1402:AvoidOverloadsInComVisibleInterfaces", Justification="This method is re-exposing or Outlook method to which new overrides have been added.")]
        bool Resolve();
    }
    
}
