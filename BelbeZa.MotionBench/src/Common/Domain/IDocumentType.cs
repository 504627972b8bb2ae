namespace BelbeZa.MotionBench.Common.Domain
{
    /// <summary>
    /// A kind of document the program can create, open and save; exported to MEF for the file
    /// commands.
    /// </summary>
    public interface IDocumentType
    {
        string Description { get; }

        /// <summary>
        /// The extension with its dot, e.g. ".amw".
        /// </summary>
        string FileExtension { get; }

        bool CanNew();

        IDocument New();

        bool CanOpen();

        IDocument Open(string fileName);

        bool CanSave(IDocument document);

        void Save(IDocument document, string fileName);
    }
}
