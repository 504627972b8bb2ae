/*
 * Turns the first unhandled exception into an XML crash report and then ends the process, whether
 * it came from the UI thread or from elsewhere in the application domain. The handler captures the
 * primary screen before any dialog appears and asks the user what led to the error. It then writes
 * the feedback, assembly and file versions, the exception tree and the screenshot as base64 PNG to
 * a time-stamped file under the user's application data folder. Finally it offers to show the file
 * in Explorer and exits with code 1. ExceptionXElement builds the exception part recursively.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.Xml.Linq;
using System.Drawing;
using System.Drawing.Imaging;

namespace BelbeZa.MotionBench.Common.Domain
{
	public static class UnhandledExceptions
	{
		/// <summary>
		/// Shared by both event handlers, so an exception raised while the first one is being
		/// reported does not start a second report.
		/// </summary>
		private static bool exceptionHandled;

		private static void HandleUnhandledException(object o)
		{
			var exception = o as Exception;
			var appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			var path = Path.Combine( appDataPath, @"BelbeZa\MotionBench\errors");
            // The name comes from local time to the second, year first, so reports sort by the
            // time they were written.
            var fileName = "dump-" + System.DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".xml";

			// Capture the desktop
            Bitmap bmpScreenshot = new Bitmap(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height, PixelFormat.Format32bppArgb);
            // Create a graphics object from the image so that we can copy then pixels from screen
            Graphics gfxScreenshot = Graphics.FromImage(bmpScreenshot);
            //Copy from pixel position (x,y,)  to (0,0) and copy Size of the bounds of the image
            gfxScreenshot.CopyFromScreen(Screen.PrimaryScreen.Bounds.X, Screen.PrimaryScreen.Bounds.Y, 0, 0, Screen.PrimaryScreen.Bounds.Size, CopyPixelOperation.SourceCopy);

			// Root of the report; children appear in the order they are added below.
			var xml = new XElement("Error");
			var feedback = string.Empty;
			InputBox("Unhandled Exception", "An unhandled exception occurred and the application is shutting down.\n\n" +
				"To assist in finding a resolution please enter the action(s)\n" +
				"which lead to this error e.g. Clicked button x",
				ref feedback);

			// Feedback is left out when the box is empty, which also covers cancelling without
			// typing.
			if (feedback != string.Empty)
			{
				xml.Add(new XElement("Feedback", feedback));
			}

			xml.Add(new XElement("AssemblyVersion", Assembly.GetExecutingAssembly().GetName().Version.ToString()));
			xml.Add(new XElement("FileVersion",
				FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion.ToString()));

			// The exception element is skipped when the object raised is not an Exception, because
			// the cast above yields null.
			if (exception != null)
			{
				xml.Add(new ExceptionXElement(exception));
			}

			// Convert the print screen to a base64 string and add to the XElement
			using ( var memStream = new MemoryStream() )
			{
				bmpScreenshot.Save( memStream, ImageFormat.Png );
				xml.Add( new XElement( "Image", Convert.ToBase64String( memStream.ToArray() ) ) );
			}

			// CreateDirectory also creates any missing parent folders.
			if (!Directory.Exists(path))
				Directory.CreateDirectory(path);

            var settings = new XmlWriterSettings();
            settings.Indent             = true;
            settings.OmitXmlDeclaration = false;
            settings.Encoding           = Encoding.ASCII;

            using ( var writer = XmlWriter.Create( Path.Combine( path, fileName ), settings ) )
            {
                xml.WriteTo( writer );
            }

            var filePath = Path.Combine( path, fileName );

            if ( MessageBox.Show( string.Format( "Information about the exception has been saved to\n{0}\n\nOpen file location?", filePath ),
                                  "Unhandled Exception",
                                  MessageBoxButtons.YesNo,
                                  MessageBoxIcon.Question,
                                  MessageBoxDefaultButton.Button2 ) == DialogResult.Yes )
            {
                // The /Select switch makes Explorer open the folder with the report highlighted,
                // and the quotes keep a path with spaces intact.
                var arg = string.Format( "/Select, \"{0}\"", filePath );
                Process.Start( new ProcessStartInfo( "Explorer.exe", arg ) );
            }

            // The process ends with code 1 whichever answer the user gave.
            Environment.Exit(1);
		}

		/// <summary>
		/// Has the signature of Application.ThreadException, which carries exceptions from a
		/// Windows Forms UI thread.
		/// </summary>
		public static void OnGuiUnhandledException(object sender, ThreadExceptionEventArgs e)
		{
			if ( !exceptionHandled )
			{
				exceptionHandled = true;
				HandleUnhandledException(e.Exception);
			}
		}

		/// <summary>
		/// Has the signature of AppDomain.UnhandledException, whose ExceptionObject is typed as
		/// object.
		/// </summary>
		public static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			if ( !exceptionHandled )
			{
				exceptionHandled = true;
				HandleUnhandledException(e.ExceptionObject);
			}
		}

		/// <summary>
		/// Builds and shows a modal prompt. The incoming value seeds the text box and is
		/// overwritten with the box's text whichever button closes it; the returned DialogResult
		/// tells OK from Cancel.
		/// </summary>
		public static DialogResult InputBox(string title, string promptText, ref string value)
		{
			var form = new Form();
			var label = new Label();
			var textBox = new TextBox();
			var buttonOk = new Button();
			var buttonCancel = new Button();

			form.Text = title;
			label.Text = promptText;
			textBox.Text = value;

			buttonOk.Text = "OK";
			buttonCancel.Text = "Cancel";
			buttonOk.DialogResult = DialogResult.OK;
			buttonCancel.DialogResult = DialogResult.Cancel;

			label.SetBounds(9, 20, 372, 13);
			textBox.SetBounds(12, 106, 372, 20);
			buttonOk.SetBounds(228, 142, 75, 23);
			buttonCancel.SetBounds(309, 142, 75, 23);

			label.AutoSize = true;
			textBox.Anchor |= AnchorStyles.Right;
			buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			form.ClientSize = new Size(396, 177);
			form.Controls.AddRange(new Control[] { label, textBox, buttonOk, buttonCancel });
			// Width follows the auto-sized label. If its right edge lands at 420 the client area
			// becomes 430 wide, and a narrower label leaves it at 300.
			form.ClientSize = new Size(Math.Max(300, label.Right + 10), form.ClientSize.Height);
			form.FormBorderStyle = FormBorderStyle.FixedDialog;
			form.StartPosition = FormStartPosition.CenterScreen;
			form.MinimizeBox = false;
			form.MaximizeBox = false;
			form.AcceptButton = buttonOk;
			form.CancelButton = buttonCancel;

			DialogResult dialogResult = form.ShowDialog();
			value = textBox.Text;
			return dialogResult;
		}
	}

	/// <summary>
	/// An XML element for one exception: the element name is the encoded full type name, and it
	/// holds the message, the stack frames, the Data entries and each inner exception nested in turn.
	/// </summary>
	public class ExceptionXElement : XElement
	{
		public ExceptionXElement(Exception exception) : this(exception, false)
		{
		}

		/// <summary>
		/// The element is built in an immediately invoked delegate whose result goes to XElement's
		/// copying constructor. This lets the null check and all child building take place inside
		/// the base-constructor argument.
		/// </summary>
		public ExceptionXElement(Exception exception, bool omitStackTrace)

			: base(new Func<XElement>(() =>
			{
				if (exception == null)
				{
					throw new ArgumentNullException("exception");
				}

				var exceptions = new XElement(XmlConvert.EncodeLocalName(exception.GetType().ToString()));

                if (exception.Message != null)
                {
                    exceptions.Add(new XElement("Message", exception.Message));
                }
                    
				if (!omitStackTrace && exception.StackTrace != null)
				{
					exceptions.Add(
						new XElement("StackTrace",
							exception.StackTrace
								.Split('\n')
								.Select(frame => new
								{
									frame,
									prettierFrame = frame.Substring(6).Trim()
								})
								.Select(a => new XElement("Frame", a.prettierFrame))));
				}

                if (exception.Data.Count > 0)
                { 
                    exceptions.Add( new XElement( "Data",
                                                  exception.Data
                                                           .Cast<System.Collections.DictionaryEntry>()
                                                           .Select( entry => new { entry, key = entry.Key.ToString() } )
                                                           .Select( a => new { a, value = a.entry.Value == null ? "null" : a.entry.Value.ToString() } )
                                                           .Select( a => new XElement( XmlConvert.EncodeLocalName( a.a.key ), a.value ) ) ) );
                }

				if (exception.InnerException != null)
				{
					// Recurses with the same omitStackTrace flag, so each inner exception nests
					// one level deeper than the exception it caused.
					exceptions.Add(new ExceptionXElement(exception.InnerException, omitStackTrace));
				}

				return exceptions;
			}).Invoke())
		{}
	}
}
