/*
 * Represents a named group of a device. It collects characteristics and measurements by name and
 * links to its parent and child groups. Loading takes two steps. First, LoadFromXML stores the
 * subgroup names, looks up each referenced entry in the device's dbCharacteristics and adds the
 * group to that entry's ParentGroups. Second, AttachSubGroups, called once all groups exist,
 * resolves the stored names through dbDevice.dbGroups and sets each child's parent. In LoadFromXML
 * only a missing name throws; every other failure is caught and skipped.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Slf;

namespace LORREVEX.DB
{
    public class LORREVEX_DBGroup : LORREVEX_DBObject, IMCD_DBHashKey
    {
        public LORREVEX_DBDevice dbDevice;

        /// <summary>
        /// Null for a top-level group. It is set by the parent's AttachSubGroups; if several groups
        /// list this group as a subgroup, the last one to attach it wins.
        /// </summary>
        private LORREVEX_DBGroup parentGroup = null;
        /// <summary>
        /// Filled by LoadFromXML and resolved to group objects later by AttachSubGroups.
        /// </summary>
        private List<String> subGroupNames;
        private List<LORREVEX_DBGroup> subGroups;
        private List<LORREVEX_DBCharacteristic> characteristics;

        #region IMCD_DBHashKey Members

        public string Hashkey
        {
            get { return name; }
        }

        #endregion

        public LORREVEX_DBGroup ParentGroup
        {
            get { return parentGroup; }
        }

        public List<LORREVEX_DBCharacteristic> Characteristics
        {
            get { return characteristics; }
        }

        public List<LORREVEX_DBGroup> SubGroups
        {
            get { return subGroups; }
        }

        public static LORREVEX_DBGroup CreateFromXmlNode(LORREVEX_DBDevice newDbDevice, XmlElement newNode)
        {
            LORREVEX_DBGroup newGroup = new LORREVEX_DBGroup(newDbDevice);
            newGroup.LoadFromXML(newNode);
            return newGroup;
        }

        public void LoadFromXML(XmlElement newElement)
        {
            try
            {
                // A missing name element leads to a LORREVEX_DBException, which is what the
                // device's group loop receives.
                name = newElement.SelectSingleNode("name").InnerText.Trim();
            }
            catch
            {
                throw new LORREVEX_DBException("Can't find name variable whilst loading group.  Group not loaded");
            }
            XmlNode subs;
            try
            {
                // A group without sub_groups is fine, because of the null check. The names are
                // only stored here, not resolved.
                subs = newElement.SelectSingleNode("sub_groups");
                if (subs != null)
                {
                    if (subs.HasChildNodes)
                    {
                        foreach (XmlNode subNode in subs.SelectNodes("./sub_group"))
                        {
                            String subName = subNode.InnerText.Trim();
                            subGroupNames.Add(subName);
                        }
                    }
                }
            }
            catch
            {
            }
            XmlNode refsort;
            try
            {
                // If there is no ref_characteristics element, refsort is null and HasChildNodes
                // throws. The outer catch then skips this whole block, but measurements are still
                // read below.
                refsort = newElement.SelectSingleNode("ref_characteristics");
                if (refsort.HasChildNodes)
                {
                    foreach (XmlNode refNode in refsort.SelectNodes("./ref"))
                    {
                        try
                        {
                            String charName = refNode.InnerText.Trim();
                            // Each reference has its own try, so a failed lookup skips only that
                            // entry. This depends on the device having loaded dbCharacteristics
                            // before its groups.
                            LORREVEX_DBCharacteristic findCharacteristic = dbDevice.dbCharacteristics[charName];
                            if (findCharacteristic != null)
                            {
                                // Links both ways. A name listed twice is added twice to each
                                // list.
                                findCharacteristic.ParentGroups.Add(this);
                                characteristics.Add(findCharacteristic);
                            }
                            else
                            {
                                Slf.LoggerService.GetLogger().Debug(String.Format("Can't find characteristic {0} whilst loading group {1}.  Characteristic not loaded", charName, name));
                            }
                        }
                        catch { }
                    }
                }
            }
            catch
            {
            }
            try
            {
                // Measurements were loaded into dbCharacteristics as well, so they are looked up
                // in the same list and stored in the same characteristics list.
                refsort = newElement.SelectSingleNode("ref_measurement");
                if (refsort.HasChildNodes)
                {
                    foreach (XmlNode refNode in refsort.SelectNodes("./ref"))
                    {
                        try
                        {
                            String charName = refNode.InnerText.Trim();
                            LORREVEX_DBCharacteristic findCharacteristic = dbDevice.dbCharacteristics[charName];
                            if (findCharacteristic != null)
                            {
                                findCharacteristic.ParentGroups.Add(this);
                                characteristics.Add(findCharacteristic);
                            }
                            else
                            {
                                Slf.LoggerService.GetLogger().Debug(String.Format("Can't find measurement {0} whilst loading group {1}.  Measurement not loaded", charName, name));
                            }
                        }
                        catch { }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Must run after every group of the device is in dbGroups. Each call appends again, so
        /// calling it twice duplicates the entries in subGroups.
        /// </summary>
        public void AttachSubGroups()
        {
            LORREVEX_DBGroup newSubGroup;
            foreach (String str in subGroupNames)
            {
                try
                {
                    newSubGroup = dbDevice.dbGroups[str];
                    if (newSubGroup == null)
                    {
                        // This exception is caught by the catch just below, so a missing subgroup
                        // is skipped without any message.
                        throw new LORREVEX_DBException(String.Format("Can't find sub group {0} whilst loading group {1}.  Sub group not loaded", str, name));
                    }
                    newSubGroup.parentGroup = this;
                    subGroups.Add(newSubGroup);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Constructor for the database group class
        /// </summary>
        /// <param name="newDevice">Pointer to the parent device</param>
        public LORREVEX_DBGroup(LORREVEX_DBDevice newDevice)
            : base(newDevice.dbDatabase)
        {
            dbDevice = newDevice;
            // The lists are created here, so LoadFromXML and AttachSubGroups can add to them
            // without null checks.
            subGroupNames = new List<string>();
            subGroups = new List<LORREVEX_DBGroup>();
            characteristics = new List<LORREVEX_DBCharacteristic>();
        }
        public LORREVEX_DBGroup(LORREVEX_DBDevice newDevice, XmlNode newNode)
            : this(newDevice)
        {
        }
    }
}
