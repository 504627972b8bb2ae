using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using BelbeZa.MotionBench.Common.Applications.Services;
using BelbeZa.MotionBench.Common.Domain;
using BelbeZa.MotionBench.Foundation;
using Slf;

namespace BelbeZa.MotionBench.Common.Applications.Controllers
{
    /// <summary>
    /// Carries out the file commands of the file service with the exported document types: New,
    /// Open (a file name as parameter, or one chosen in a dialog), Save (Save As when the document
    /// has no file yet) and Save As; opened and saved files join the recent file list. A file that
    /// can't be opened gives its error and leaves the active document as it was.
    /// </summary>
    [Export]
    internal class FileController
    {
        private readonly FileService fileService;
        private readonly IEnumerable<IDocumentType> documentTypes;
        private readonly DelegateCommand newCommand;
        private readonly DelegateCommand openCommand;
        private readonly DelegateCommand saveCommand;
        private readonly DelegateCommand saveAsCommand;

        [ImportingConstructor]
        public FileController(FileService fileService, [ImportMany] IEnumerable<IDocumentType> documentTypes)
        {
            this.fileService = fileService;
            this.documentTypes = documentTypes;
            this.newCommand = new DelegateCommand(New, () => documentTypes.Any(x => x.CanNew()));
            this.openCommand = new DelegateCommand(Open, p => documentTypes.Any(x => x.CanOpen()));
            this.saveCommand = new DelegateCommand(Save, CanSave);
            this.saveAsCommand = new DelegateCommand(SaveAs, CanSave);
        }

        public void Initialize()
        {
            fileService.RecentFileList = new RecentFileList();
            fileService.NewCommand = newCommand;
            fileService.OpenCommand = openCommand;
            fileService.SaveCommand = saveCommand;
            fileService.SaveAsCommand = saveAsCommand;
        }

        public void Shutdown()
        {
        }

        private void New()
        {
            fileService.ActiveDocument = documentTypes.First(x => x.CanNew()).New();
        }

        private void Open(object parameter)
        {
            string fileName = parameter as string;

            if (string.IsNullOrEmpty(fileName))
            {
                using (var dialog = new OpenFileDialog())
                {
                    dialog.Filter = GetFilter(documentTypes.Where(x => x.CanOpen())) + "|All Files (*.*)|*.*";
                    if (dialog.ShowDialog(Form.ActiveForm) != DialogResult.OK)
                    {
                        return;
                    }

                    fileName = dialog.FileName;
                }
            }

            var documentType = documentTypes.FirstOrDefault(x => x.CanOpen() &&
                string.Equals(x.FileExtension, Path.GetExtension(fileName), StringComparison.OrdinalIgnoreCase));
            if (documentType == null)
            {
                ShowError(string.Format("{0} can't be opened: its file type isn't known.", fileName));
                return;
            }

            try
            {
                fileService.ActiveDocument = documentType.Open(fileName);
                fileService.RecentFileList.AddFile(fileName);
            }
            catch (Exception ex)
            {
                LoggerService.GetLogger().Error(string.Format("Failed to open {0}: {1}", fileName, ex));
                ShowError(string.Format("{0} can't be opened.\n\n{1}", fileName, ex.Message));
            }
        }

        private bool CanSave(object parameter)
        {
            var document = parameter as IDocument;
            return document != null && documentTypes.Any(x => x.CanSave(document));
        }

        private void Save(object parameter)
        {
            var document = (IDocument)parameter;

            if (string.IsNullOrEmpty(document.FileName) || !Path.IsPathRooted(document.FileName))
            {
                SaveAs(document);
                return;
            }

            SaveCore(document, document.FileName);
        }

        private void SaveAs(object parameter)
        {
            var document = (IDocument)parameter;
            var types = documentTypes.Where(x => x.CanSave(document)).ToList();

            using (var dialog = new SaveFileDialog())
            {
                dialog.Filter = GetFilter(types);
                dialog.DefaultExt = types.First().FileExtension.TrimStart('.');
                dialog.AddExtension = true;
                if (!string.IsNullOrEmpty(document.FileName))
                {
                    dialog.FileName = Path.GetFileName(document.FileName);
                }

                if (dialog.ShowDialog(Form.ActiveForm) != DialogResult.OK)
                {
                    return;
                }

                SaveCore(document, dialog.FileName);
            }
        }

        private void SaveCore(IDocument document, string fileName)
        {
            var documentType = documentTypes.First(x => x.CanSave(document));
            try
            {
                documentType.Save(document, fileName);
                fileService.RecentFileList.AddFile(fileName);
            }
            catch (Exception ex)
            {
                LoggerService.GetLogger().Error(string.Format("Failed to save {0}: {1}", fileName, ex));
                ShowError(string.Format("{0} can't be saved.\n\n{1}", fileName, ex.Message));
            }
        }

        private static string GetFilter(IEnumerable<IDocumentType> types)
        {
            return string.Join("|", types.Select(x => string.Format("{0} (*{1})|*{1}", x.Description, x.FileExtension)));
        }

        private static void ShowError(string message)
        {
            MessageBox.Show(Form.ActiveForm, message, "MotionBench", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
