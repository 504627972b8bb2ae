/*
 * Defines the workspace document type, which is saved with the ".amw" extension. The document
 * object holds no content: New, Open and Save all go through the shell service, which reads or
 * writes the shell window's state. WorkspaceDocument adds nothing to its base beyond tying itself
 * to this type.
 */
using System.ComponentModel.Composition;
using System.IO;

using BelbeZa.MotionBench.Common.Applications.Services;
using BelbeZa.MotionBench.Properties;

namespace BelbeZa.MotionBench.Common.Domain
{
    public class WorkspaceDocument : Document
    {
        public WorkspaceDocument( WorkspaceDocumentType documentType )
            : base( documentType )
        {

        }
    }

    [Export( typeof( IDocumentType ) )]
    public class WorkspaceDocumentType : DocumentType
    {
        private readonly IShellService shellService;

        [ImportingConstructor]
        public WorkspaceDocumentType( IShellService shellService )
            : base( Resources.WorkspaceDocuments, ".amw" )
        {
            this.shellService = shellService;
        }

        public override bool CanNew()
        {
            return true;
        }

        public override bool CanOpen()
        {
            return true;
        }

        public override bool CanSave( IDocument document )
        {
            // Only documents made by this type can be saved through it.
            return document is WorkspaceDocument;
        }

        protected override IDocument NewCore()
        {
            var document = new WorkspaceDocument( this );
            shellService.New();
            // A new workspace starts out marked modified, so it counts as unsaved until it is
            // first written.
            document.Modified = true;
            return document;
        }

        protected override IDocument OpenCore( string fileName )
        {
            var document = new WorkspaceDocument( this );

            // FileMode.Open throws if the file does not exist, and the stream is closed before the
            // document is returned.
            using ( var stream = new FileStream( fileName, FileMode.Open ) )
            {
                shellService.Open( stream );
            }

            // Marks the document as unmodified just after it is opened, and the same happens after
            // saving.
            document.Modified = false;
            return document;
        }

        protected override void SaveCore( IDocument document, string fileName )
        {
            // FileMode.Create truncates an existing file, so each save writes a complete fresh
            // file.
            using ( var stream = new FileStream( fileName, FileMode.Create ) )
            {
                shellService.Save( stream );
            }

            document.Modified = false;
        }
    }
}
