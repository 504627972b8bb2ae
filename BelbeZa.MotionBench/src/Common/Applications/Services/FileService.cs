/*
 * Holds the file state that views bind to: the active document, the recent file list and the New,
 * Open, Save and Save As commands. Each property is filled in from outside. Each setter raises a
 * change notification named after its property only when the new value differs from the stored
 * one, so assigning the same instance again raises nothing.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;

using BelbeZa.MotionBench.Common.Domain;
using BelbeZa.MotionBench.Foundation;

namespace BelbeZa.MotionBench.Common.Applications.Services
{
    /// <summary>
    /// Exported both as IFileService and as its own type, so an importer can ask for either.
    /// </summary>
    [Export( typeof( IFileService ) )]
    [Export]
    internal class FileService : DataModel, IFileService
    {
        /// <summary>
        /// Stays null until a caller assigns a document; the getter never creates one.
        /// </summary>
        private IDocument activeDocument;
        private RecentFileList recentFileList;
        /// <summary>
        /// The four command fields start null and are set by whoever owns the commands; this class
        /// only stores them and announces the change.
        /// </summary>
        private ICommand newCommand;
        private ICommand openCommand;
        private ICommand saveCommand;
        private ICommand saveAsCommand;

        #region IFileService Members

        public IDocument ActiveDocument
        {
            get { return activeDocument; }

            set
            {
                // With an interface-typed value this is a reference comparison, so a distinct but
                // equal document object still counts as a change.
                if ( activeDocument != value )
                {
                    activeDocument = value;
                    RaisePropertyChanged( "ActiveDocument" );
                }
            }
        }

        public RecentFileList RecentFileList
        {
            get { return recentFileList; }

            set
            {
                if ( recentFileList != value )
                {
                    recentFileList = value;
                    RaisePropertyChanged( "RecentFileList" );
                }
            }
        }

        public ICommand NewCommand
        {
            get { return newCommand; }

            set
            {
                if ( newCommand != value )
                {
                    newCommand = value;
                    RaisePropertyChanged( "NewCommand" );
                }
            }
        }

        public ICommand OpenCommand
        {
            get { return openCommand; }

            set
            {
                if ( openCommand != value )
                {
                    openCommand = value;
                    RaisePropertyChanged( "OpenCommand" );
                }
            }
        }

        public ICommand SaveCommand
        {
            get { return saveCommand; }

            set
            {
                if ( saveCommand != value )
                {
                    saveCommand = value;
                    RaisePropertyChanged( "SaveCommand" );
                }
            }
        }

        public ICommand SaveAsCommand
        {
            get { return saveAsCommand; }

            set
            {
                if ( saveAsCommand != value )
                {
                    saveAsCommand = value;
                    RaisePropertyChanged( "SaveAsCommand" );
                }
            }
        }

        #endregion
    }
}
