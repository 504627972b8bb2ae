namespace BelbeZa.MotionBench.Common.Presentation.Views
{
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// A window of the advanced mode, docked or floated by the shell. Its state goes into one
    /// "form" element of the workspace; the shell rebuilds the window from the element's className.
    /// </summary>
    public class BaseWindow : Form
    {
        /// <summary>
        /// Writes the class name of the window; derived windows add their own contents after it.
        /// </summary>
        public virtual void StoreState(XmlNode thisNode)
        {
            XmlElement className = thisNode.OwnerDocument.CreateElement("className");
            className.InnerText = this.GetType().FullName;
            thisNode.AppendChild(className);
        }

        /// <summary>
        /// Reads what StoreState wrote. The base window has nothing to restore beyond its type,
        /// which the shell has already used to create it.
        /// </summary>
        public virtual void LoadState(XmlNode thisNode)
        {
        }
    }
}
