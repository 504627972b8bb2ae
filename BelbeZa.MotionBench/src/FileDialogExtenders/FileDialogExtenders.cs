using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.Dialogs;
using Win32Types;
using System.Runtime.Versioning;

namespace FileDialogExtenders
{
#pragma warning restore 1591

    /// <summary>
    /// Represents the location of an add-on window that will be shown
    /// within the dialog's host window.
    /// </summary>
    public enum AddonWindowLocation
    {
        /// <summary>The add-on window is located on the bottom-right corner.</summary>
        BottomRight,

        /// <summary>The add-on window is located on the right side.</summary>
        Right,

        /// <summary>The add-on window is located on the bottom.</summary>
        Bottom,
    }

    /// <summary>
    /// Specifies the identifiers of controls within the Windows Vista file dialog.
    /// Used by <see cref="FileDialog.HideControl"/> only.
    /// </summary>
    enum ControlsId
    {
        /// Specifies the ID of the "Open" (or "Save") button.
        ButtonOk = 1,

        /// Specifies the ID of the "Cancel" button.
        ButtonCancel = 2,

        /// Specifies the ID of the "Help" button.
        ButtonHelp = 0x040E,

        /// Specifies the ID of the group box that contains the "File name" and "File of type" controls.
        GroupFolder = 0x0440,

        /// Specifies the ID of the "File of type" label.
        LabelFileType = 0x0441,

        /// Specifies the ID of the "File name" label.
        LabelFileName = 0x0442,

        /// Specifies the ID of the "Look in" label.
        LabelLookIn = 0x0443,

        /// Specifies the ID of the area that displays the list of files and folders 
        /// available in the current location.
        DefaultView = 0x0461,

        /// Specifies the ID of the tool bar located at the left side of the dialog box.
        /// This tool bar comprises: Recent Places, Desktop, Libraries, Computer and Network.
        LeftToolBar = 0x04A0,

        /// Specifies the ID of the combo box that displays the selected file name.
        ComboFileName = 0x047C,

        /// Specifies the ID of the combo box that displayes the selected file type.
        ComboFileType = 0x0470,

        /// Specifies the ID of the combo box that displays the selected folder.
        ComboFolder = 0x0471,

        /// Specifies the ID of the "Open as read-only" (or "Read-only") checkbox.
        CheckBoxReadOnly = 0x0410,
    }
} // namespace
#pragma warning disable 1591
