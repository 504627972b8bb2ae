using BelbeZa.MotionBench.Foundation;

namespace BelbeZa.MotionBench.Common.Domain
{
    /// <summary>
    /// Base of the documents: file name and modified flag with change notification, and the type
    /// that opens and saves it.
    /// </summary>
    public abstract class Document : DataModel, IDocument
    {
        private string fileName;
        private bool modified;

        protected Document(IDocumentType documentType)
        {
            DocumentType = documentType;
        }

        public IDocumentType DocumentType { get; private set; }

        public string FileName
        {
            get { return fileName; }

            set
            {
                if (fileName != value)
                {
                    fileName = value;
                    RaisePropertyChanged("FileName");
                }
            }
        }

        public bool Modified
        {
            get { return modified; }

            set
            {
                if (modified != value)
                {
                    modified = value;
                    RaisePropertyChanged("Modified");
                }
            }
        }
    }
}
