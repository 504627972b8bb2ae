/*
 * Declares one method for objects that return their help content as XML.
 */
using System.Xml;

namespace LORREVEX.Help
{
    public interface IMCDHelpInfoProvider
    {
        XmlNode GetHelpXml();
    }
}
