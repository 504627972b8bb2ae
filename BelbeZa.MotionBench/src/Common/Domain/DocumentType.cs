namespace BelbeZa.MotionBench.Common.Domain
{
    /// <summary>
    /// Base of the document types: a derived type does the work in NewCore, OpenCore and SaveCore;
    /// the document opened or saved takes the file name.
    /// </summary>
    public abstract class DocumentType : IDocumentType
    {
        protected DocumentType(string description, string fileExtension)
        {
            Description = description;
            FileExtension = fileExtension;
        }

        public string Description { get; private set; }

        public string FileExtension { get; private set; }

        public abstract bool CanNew();

        public abstract bool CanOpen();

        public abstract bool CanSave(IDocument document);

        public IDocument New()
        {
            return NewCore();
        }

        public IDocument Open(string fileName)
        {
            var document = OpenCore(fileName);
            document.FileName = fileName;
            return document;
        }

        public void Save(IDocument document, string fileName)
        {
            SaveCore(document, fileName);
            document.FileName = fileName;
        }

        protected abstract IDocument NewCore();

        protected abstract IDocument OpenCore(string fileName);

        protected abstract void SaveCore(IDocument document, string fileName);
    }
}
