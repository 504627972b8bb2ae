using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

namespace Win32Types
{
    /// <summary>
    /// The ChildFromPoint function determines which, if any, of the child windows
    /// belonging to a parent window contains the specified point.
    /// The search is restricted to immediate child windows.
    /// Grandchildren, and deeper descendant windows are not searched.
    /// </summary>
    /// <see cref="https://msdn.microsoft.com/en-us/library/windows/desktop/ms649326(v=vs.85).aspx"/>
    [Flags]
    internal enum ChildFromPointFlags
    {
        /// <summary>
        /// With no flags set, every immediate child is searched. Combine the flags with bitwise OR.
        /// </summary>
        None = 0,
        /// <summary>
        /// Does not search invisible child windows.
        /// </summary>
        CWP_SKIPINVISIBLE = 0x0001, 
        /// <summary>
        /// Does not search disabled child windows.
        /// </summary>
        CWP_SKIPDISABLED = 0x0002,
        /// <summary>
        /// Does not search transparent child windows.
        /// </summary>
        CWP_SKIPTRANSPARENT = 0x0004,
    }

    /// <summary>
    /// Specifies the view type of the dialog's file list.
    /// </summary>
    internal enum DefaultViewType
    {
        /// <summary>
        /// These values equal the FolderViewMode members with matching names. There is no
        /// SmallIcon, 0x702A, and no Default, 0x7028.
        /// </summary>
        Icons = 0x7029,
        List = 0x702B,
        Details = 0x702C,
        Thumbnails = 0x702D,
        Tiles = 0x702E,
    }

    /// <summary>
    /// Used a bit mask to specified the GetSpec, GetFilePath, and GetFolderPath parameters.
    /// </summary>
    internal enum DialogChangeProperties : uint
    {
        /// <summary>
        /// 0x0400 is WM_USER, so CDM_FIRST is 0x0464 and CDM_HIDECONTROL is 0x0469.
        /// </summary>
        CDM_FIRST = 0x0400 + 100,

        /// <summary>
        /// Gets the portion of the dialog box specification provided by the user 
        /// for dialog boxes created without the <see cref=" CommonOpenFileDialogOptions.NoValidate"/> flag.
        /// </summary>
        CDM_GETSPEC = CDM_FIRST + 0,

        /// <summary>
        /// Gets the path of the selected file.
        /// </summary>
        CDM_GETFILEPATH = CDM_FIRST + 1,

        /// <summary>
        /// Gets the path of the current folder.
        /// </summary>
        CDM_GETFOLDERPATH = CDM_FIRST + 2,

        /// <summary>
        /// Gets the item identifier list for the current folder.
        /// </summary>
        CDM_GETFOLDERIDLIST = CDM_FIRST + 3,

        /// <summary>
        /// Sets the text of a push button control.
        /// </summary>
        CDM_SETCONTROLTEXT = CDM_FIRST + 4,

        /// <summary>
        /// Hides a control.
        /// </summary>
        CDM_HIDECONTROL = CDM_FIRST + 5,

        /// <summary>
        /// Sets the default extension for the dialog box.
        /// </summary>
        CDM_SETDEFEXT = CDM_FIRST + 6,
    }

    /// <summary>
    /// The uint backing lets these codes be compared directly with NMHDR.code.
    /// </summary>
    internal enum DialogChangeStatus : uint
    {
        /// <summary>
        /// 0xFFFFFDA7 is -601 stored as an unsigned value. Later codes count downward from it.
        /// </summary>
        CDN_FIRST = 0xFFFFFDA7,

        /// <summary>
        /// Indicates the dialog box is being initialized. 
        /// </summary>
        CDN_INITDONE = CDN_FIRST + 0,

        /// <summary>
        /// Indicates the selected file or folder has changed.
        /// This value is sent only by the Explorer-style dialog box.
        /// </summary>
        CDN_SELCHANGE = CDN_FIRST - 1,

        /// <summary>
        /// Indicates the dialog box navigated to a new folder.
        /// This value is sent only by the Explorer-style dialog box.
        /// </summary>
        CDN_FOLDERCHANGE = CDN_FIRST - 2,

        /// <summary>
        /// Indicates the dialog box is about to return information about a sharing violation.
        /// This value is sent only by the Explorer-style dialog box.
        /// </summary>
        CDN_SHAREVIOLATION = CDN_FIRST - 3,

        /// <summary>
        /// Indicates the dialog box's Help button was pressed.
        /// </summary>
        CDN_HELP = CDN_FIRST - 4,

        /// <summary>
        /// Indicates the dialog box's OK button was chosen.
        /// This notification gives implementations of dialog box procedures a chance to 
        /// perform last-minute processing on the chosen file name or to prevent the dialog box from closing.
        /// </summary>
        CDN_FILEOK = CDN_FIRST - 5,

        /// <summary>
        /// CDN_FIRST - 6 gives 0xFFFFFDA1, and CDN_INCLUDEITEM below it is 0xFFFFFDA0.
        /// </summary>
        CDN_TYPECHANGE = CDN_FIRST - 6,
        CDN_INCLUDEITEM = CDN_FIRST - 7,
    }

    /// <summary>
    /// Indicates the type of a file-dialog box.
    /// </summary>
    public enum FileDialogType
    {
        /// <summary>
        /// Specifies an Open dialog box.
        /// </summary>
        OpenFileDlg = 0,

        /// <summary>
        /// Specifies a Save dialog box.
        /// </summary>
        SaveFileDlg = 1
    }

    /// <summary>
    /// Specifies the default view mode.
    /// </summary>
    public enum FolderViewMode
    {
        /// <summary>
        /// Default, 0x7028, has no matching member in DefaultViewType.
        /// </summary>
        Default = 0x7028,
        Icon = 0x7029,
        SmallIcon = 0x702A,
        List = 0x702B,
        Details = 0x702C,
        Thumbnails = 0x702D,
        Title = 0x702E,
        Thumbstrip = 0x702F,
    }

    /// <summary>
    /// List View window message codes.
    /// </summary>
    internal enum ListViewMsg : uint
    {
        /// <summary>
        /// The first List View message code.
        /// </summary>
        LVM_FIRST = 0x1000,
        /// <summary>
        /// LVM_GETHEADER = first message + 31.
        /// </summary>
        LVM_GETHEADER = LVM_FIRST + 31,
        /// <summary>
        /// LVM_SETITEM = first message + 76.
        /// </summary>
        LVM_SETITEM = LVM_FIRST + 76,
        /// <summary>
        /// LVM_INSERTITEM = first message + 77.
        /// </summary>
        LVM_INSERTITEM = LVM_FIRST + 77,
    }

    /// <summary>
    /// Contains information about a sent notification.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct NMHDR
    {
        /// <summary>
        /// Field order and sizes must match the native header. With two pointer-sized fields, the
        /// struct is 12 bytes in a 32-bit process and 24 bytes with padding in a 64-bit process.
        /// </summary>
        public IntPtr hwndFrom; // HWND
        /// <summary>
        /// This is IntPtr rather than int because UINT_PTR widens with the process bitness.
        /// </summary>
        public IntPtr idFrom;   // UINT_PTR
        public uint code;       // UINT
    }

    /// <summary>
    /// Contains information about a notification message.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct NMHEADER
    {
        // <summary>
        // General information.
        // </summary>
        internal NMHDR hdr;

        // <summary>
        // Zero-based index of the item changed.
        // </summary>
        internal int iItem;

        // <summary>
        // Zero-based header control index.
        // </summary>
        internal int iButton;

        // <summary>
        // Address of a HD_ITEM structure. This member can be NULL.
        // </summary>
        internal IntPtr pItem;
    }
} // namespace
