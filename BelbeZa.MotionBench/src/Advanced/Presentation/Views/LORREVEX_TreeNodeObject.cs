/*
 * A WinForms tree node that carries the database object it displays, so handlers can cast a
 * selected node back to this type and reach that object.
 */
using System.Windows.Forms;
using LORREVEX.DB;

namespace BelbeZa.MotionBench.Advanced.Presentation.Views
{
    public class LORREVEX_TreeNodeObject : TreeNode
    {
        // Objects
        public LORREVEX_DBObject dbObject;

        public LORREVEX_TreeNodeObject()
        {
        }

        // Construct with text and pointer for node object
        public LORREVEX_TreeNodeObject(string text, LORREVEX_DBObject newObj) : base (text)
        {
            dbObject = newObj;
        }
        /// <summary>
        /// Passes one image index as both the normal and the selected image, so the icon stays the
        /// same when the node is selected.
        /// </summary>
        public LORREVEX_TreeNodeObject(string text, LORREVEX_DBObject newObj, int imageIndex) : base(text, imageIndex, imageIndex)
        {
            dbObject = newObj;
        }
    }
}
