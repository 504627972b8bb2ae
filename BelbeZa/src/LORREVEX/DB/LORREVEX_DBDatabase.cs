/*
 * Stores a database file path and a profile data path passed to the constructor; the private
 * setters keep both fixed afterward.
 */
namespace LORREVEX.DB
{
    using Xml = System.Xml;
    using log4net; 

    public class LORREVEX_DBDatabase
    {
        public LORREVEX_DBDatabase(string filename, string profileData)
        {
            DatabasePath = filename;
            ProfileDataPath = profileData;
        }

        public string DatabasePath { get; private set; }

        public string ProfileDataPath { get; private set; }
    }

}
