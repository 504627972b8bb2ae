using System;
using System.Collections;

namespace NationalInstruments.Tdms.Internal
{
    // Keeps track of property names which are known to exist.
    internal class PropertyExistenceCache
    {
        /// <summary>
        /// Only the keys are used; values are stored as null, so lookups must use Contains, never
        /// the indexer.
        /// </summary>
        private Hashtable handleList;
        /// <summary>
        /// The stage chosen by the constructor decides which native existence check is used and
        /// which type parentObject is cast to in HasProperty.
        /// </summary>
        private LoadStage handleType;
        private ITdmsContainerObject parentObject;

        public PropertyExistenceCache(TdmsFile file)
        {
            handleList = new Hashtable();
            this.parentObject = file;
            this.handleType = LoadStage.Unset;
        }

        public PropertyExistenceCache(TdmsChannelGroup channelGroup)
        {
            handleList = new Hashtable();
            this.parentObject = channelGroup;
            this.handleType = LoadStage.Pending;
        }

        public PropertyExistenceCache(TdmsChannel channel)
        {
            handleList = new Hashtable();
            this.parentObject = channel;
            this.handleType = LoadStage.Ready;
        }

        // Adds the property name to the list of names known to exist.
        public void AddName(string propertyName)
        {
            // Checked first because Hashtable.Add throws on a duplicate key.
            if (!handleList.Contains(propertyName))
            {
                handleList.Add(propertyName, null);
            }
        }

        // Checks whether the property name is already known to exist.
        // If it is not, the native library is asked and a property that
        // exists is added to the list.
        public bool HasProperty(string propertyName)
        {
            bool returnVal = handleList.Contains(propertyName);

            // Only positive answers are cached, so a property that does not exist is asked of the
            // native library again on every call.
            if (!returnVal)
            {
                switch (handleType)
                {
                    case LoadStage.Unset:
                        TdmsFile file = (TdmsFile)parentObject;
                        returnVal = TdmsFileWrapper.FilePropertyExists(file.Handle, propertyName);
                        break;

                    case LoadStage.Pending:
                        TdmsChannelGroup channelGroup = (TdmsChannelGroup)parentObject;
                        returnVal = TdmsChannelApi.ChannelGroupPropertyExists(channelGroup.Handle, propertyName);
                        break;

                    case LoadStage.Ready:
                        TdmsChannel channel = (TdmsChannel)parentObject;
                        returnVal = TdmsChannelAccessor.ChannelPropertyExists(channel.Handle, propertyName);
                        break;

                    default:
                        returnVal = false;
                        break;
                }

                if (returnVal)
                {
                    AddName(propertyName);
                }
            }

            return returnVal;
        }
    }
}
