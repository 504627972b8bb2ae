/*
 * Builds the navigation page tree that the UI shows for a connected device, and is exported
 * through MEF as the IPageProvider. With no user state, GetPages returns a fixed, grouped tree
 * chosen by the device's field bus type (SoE or CoE). With a MenuItem user state, it returns a
 * flat, numbered list built from the tree items of the matching menu item. Those menu items are
 * cached by GetUserStates, so that call must come first. SetUserState writes a chosen menu item's
 * parameter list to the device, and both tree builders use the shared vendor and product I/O
 * checks to decide which I/O pages to add.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using BelbeZa.MotionBench.Connections.Domain;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Infrastructure;
using BelbeZa.MotionBench.Standard.Presentation.Views;
using BelbeZa.MotionBench.Standard.Properties;
using NationalInstruments.UI;

namespace BelbeZa.MotionBench.Standard.Models
{
    /// <summary>
    /// MEF composition supplies this class wherever an IPageProvider import is requested, so every
    /// consumer resolves pages through these three public methods.
    /// </summary>
    [Export(typeof(IPageProvider))]
    public class PageProvider : IPageProvider
    {
        /// <summary>
        /// Menu items cached by the most recent GetUserStates call and searched by GetPages. The
        /// field stays null until GetUserStates first runs, so a page request that carries a menu
        /// state before then returns an empty sequence.
        /// </summary>
        private List<MenuItem> userStateItems;

        /// <summary>
        /// Gets the pages for the UI.
        /// </summary>
        public IEnumerable<PageNode> GetPages(Device device, object userState)
        {
            // The result starts empty, so an unknown field bus type, an unmatched menu state or a
            // user state of another type yields an empty sequence rather than null.
            var pages = Enumerable.Empty<PageNode>();

            // The as cast leaves currentUserState null both when userState is null and when it is
            // some other type, and the test below tells those two cases apart.
            var currentUserState = userState as MenuItem;

            // A non-null userState that is not a MenuItem fails both conditions and falls straight
            // through to the empty result.
            if (userState == null || currentUserState != null)
            {
                //If there is no menu state then use the fieldbus type to determine the pages.
                if (currentUserState == null)
                {
                    // Only SoE and CoE have page trees; any other FieldBusType leaves pages empty.
                    switch (device.FieldBusType)
                    {
                        case FieldBusType.SoE:
                            pages = GetSoEPages(device, userState);
                            break;
                        case FieldBusType.CoE:
                            pages = GetCoEPages(device, userState);
                            break;
                    }
                }
                else
                {
                    //Use the user state to find the correct tree.
                    if (userState != null && userStateItems != null)
                    {

                        //Get the user state tree items.
                        var userStateItem = userStateItems.SingleOrDefault(x => x.Text.Equals(currentUserState.Text));
                        // The cached item is matched by Text rather than by reference, so a
                        // different MenuItem instance with the same text still finds its tree.
                        // SingleOrDefault throws if two cached items share that text, and an item
                        // whose Text is null throws inside the predicate.
                        if (userStateItem != null && userStateItem.TreeItem != null)
                        {
                            // Every node produced by the recursive walk is appended to this one
                            // list, so the result is flat rather than nested.
                            var pageNodes = new List<PageNode>();
                            foreach (var treeItem in userStateItem.TreeItem)
                            {
                                // Each top-level tree item is expanded depth-first by AddPageNode,
                                // which also numbers the nodes in the order they are added.
                                AddPageNode(device, pageNodes, treeItem);
                            }
                            // The list is returned as an array, so the caller gets a fixed-size
                            // sequence.
                            pages = pageNodes.ToArray();
                        }
                    }
                }
            }
            return pages;
        }

        public IEnumerable<object> GetUserStates(Device device)
        {
            // A device that is not a Drive gets no user states, although the cache below is still
            // reset.
            var currentDrive = device as Drive;

            // Each call replaces the cache with a new list. The same list instance is returned, so
            // a caller who changes it also changes what GetPages searches.
            userStateItems = new List<MenuItem>();
            // Menu states are offered only when the drive is online and has full write access. In
            // every other case the empty list is cached and returned.
            if (currentDrive != null
                && currentDrive.IsOnline
                && currentDrive.WriteAccess == DriveWriteAccess.Full)
            {
                // The menu definition comes from the ContextMenuGuidedConfig application setting,
                // interpreted for this device.
                var userStatesData = new UserStatesData(device,
                                                        Settings.Default.ContextMenuGuidedConfig);
                // Each state is cast to MenuItem, and the cast throws if an element is not one. An
                // item is dropped when its Unsupported values contain the device's product code as
                // an int. For example, Unsupported {5, 7} with product code 7 drops the item,
                // while Unsupported null keeps it. The query is lazy and runs at the ToList below.
                var menuItems =
                    userStatesData.GetUserStates().Select(x => (MenuItem) x).Where(y => y.Unsupported == null ||
                                                                                        !y.Unsupported.Select(
                                                                                            x => x.Value).Contains(
                                                                                                (int) device.ProductCode));
                if (menuItems != null)
                {
                    // ToList forces the query, so loading the states and filtering them both
                    // happen here, and any cast exception surfaces here.
                    userStateItems.AddRange(menuItems.ToList());
                }
            }

            // The caller receives the cached list itself, not a copy of it.
            return userStateItems;
        }

        public bool SetUserState(Device device, object userState)
        {
            // Any state that is not a MenuItem, including null, skips the write and reports
            // success.
            var command = userState as MenuItem;
            var result = true;
            if (command != null)
            {
                // The menu item builds the parameters to write for this specific device.
                List<DeviceParameter> parameters = command.GetParameterList(device);
                // The using block disposes the writer after the attempt, even if TryWrite throws.
                using (IParameterWriter writer = device.CreateWriter())
                {
                    // A null parameter list writes nothing and leaves result true.
                    if (parameters != null)
                    {
                        // The return value is TryWrite's outcome, so false means the write did not
                        // succeed.
                        result = writer.TryWrite(parameters);
                    }
                }
            }
            return result;
        }
        //Helper function to recursively process the menu tree items.
        private void AddPageNode(Device device, List<PageNode> pageNodes, TreeItem treeItem)
        {
            // Declared for each call and filled by nothing shown, so every node added below takes
            // the constructor without children.
            var childrenPageNodes = new List<PageNode>();

            //If there is an item in the list then process.
            if (treeItem.TreeItem1 != null)
            {
                //Traverse each child node
                foreach (var childTreeItem in treeItem.TreeItem1)
                {
                    // Children are added to the same flat list as their ancestors, and an item
                    // with children produces no node of its own. For example, parent A holding B
                    // and C yields "1 - B" and "2 - C".
                    AddPageNode(device, pageNodes, childTreeItem);
                }
            }
            else
            {
                // Type.GetType resolves the type name string and returns null when the name cannot
                // be resolved. An unresolved name therefore does not match and is never filtered
                // here.
                if (Type.GetType(treeItem.Type) == typeof(IOConfigurationPage))
                {
                    if (!HasDigitalIO(device))
                    {
                        // The digital I/O page is left out for devices without I/O. Because
                        // nothing is added, the numbering of later pages does not skip a number.
                        return;
                    }
                }
                if (childrenPageNodes.Count > 0)
                {
                    pageNodes.Add(
                        new PageNode(
                            string.Format("{0} - {1}", pageNodes.Count + 1, treeItem.Text),
                            Resources.ResourceManager.GetObject(treeItem.Image) as Image,
                            Type.GetType(treeItem.Type),
                            childrenPageNodes.ToArray()));
                }
                else
                {
                    // The number prefix is the list's current count plus one, so numbering runs
                    // across the whole flattened list: the third leaf added becomes "3 - Text".
                    // GetObject returns null for a missing resource name, and the as cast also
                    // gives null for a non-image, so the icon may be null.
                    pageNodes.Add(
                        new PageNode(
                            string.Format("{0} - {1}", pageNodes.Count + 1, treeItem.Text),
                            Resources.ResourceManager.GetObject(treeItem.Image) as Image,
                            Type.GetType(treeItem.Type)));
                }
            }
        }

        //Pages for CoE drives
        private IEnumerable<PageNode> GetCoEPages(Device device, object userState)
        {
            // A fixed tree of five groups is built in this order: motor control, servo control,
            // graphs, modes of operation and miscellaneous. Each group node carries its own page
            // type along with its children.
            var pageTree = new List<PageNode>();

            pageTree.Add(new PageNode(
                  Resources.MotorControlPageName,
                  Resources.ResourceManager.GetObject("speedometer16") as Image,
                  typeof (MotorConfigurationPage),
                  new PageNode[]
                  {
                      new PageNode(
                          Resources.MotorConfigurationPageName, 
                          Resources.ResourceManager.GetObject("settings16") as Image,
                          typeof(MotorConfigurationPage)),

                      new PageNode(
                          Resources.CurrentControllerTuningPageName,
                          Resources.ResourceManager.GetObject("tune16") as Image,
                          typeof(CurrentControllerTuningPage)),

                      new PageNode(
                          Resources.FOIDQAlignmentAlgorithmPageName,
                          Resources.ResourceManager.GetObject("magnet16") as Image,
                          typeof(DqAlignmentPage))
                  }));

            pageTree.Add(new PageNode(
                  Resources.ServoControlPageName,
                  Resources.ResourceManager.GetObject("driveSettings16") as Image,
                  typeof (StateFeedbackPage),
                  new PageNode[]
                  {
                      new PageNode(
                          Resources.ScalingPageName, 
                          Resources.ResourceManager.GetObject("scalingPage") as Image, 
                          typeof(SoEScalingPage)),

                      new PageNode(
                          Resources.StateFeedbackConfigurationPageName,
                          Resources.ResourceManager.GetObject("feedback16") as Image,
                          typeof(StateFeedbackPage)),

                      new PageNode(
                          Resources.VelocityControllerTuningPageName,
                          Resources.ResourceManager.GetObject("sliders16") as Image,
                          typeof(VelocityControllerTuningPage))
                  }));

            pageTree.Add(new PageNode(
                  Resources.GraphsPageName,
                  Resources.ResourceManager.GetObject("chart16") as Image,
                  typeof (ChartsPage),
                  new PageNode[]
                  {
                      new PageNode(
                          Resources.PositionCurrentVelocityPageName,
                          Resources.ResourceManager.GetObject("graph16") as Image,
                          typeof(ChartsPage)),

                      new PageNode(
                          Resources.CircleGraphPageName,
                          Resources.ResourceManager.GetObject("circle16") as Image,
                          typeof(CircleGraphPage)),
                  }));

            // The modes-of-operation group appears only in the CoE tree and holds the homing,
            // profile position, profile velocity and drive-controlled moves pages.
            pageTree.Add(new PageNode(
                  Resources.ModesOfOperationPageName,
                  Resources.ResourceManager.GetObject("ModesOperation") as Image,
                  typeof(ChartsPage),
                  new PageNode[]
                  {
                      new PageNode(
                          Resources.DriveControlledHomingPageName,
                          Resources.ResourceManager.GetObject("homingMode") as Image,
                          typeof(DchOperationModePage)),
                      
                      new PageNode(
                          Resources.ProfilePositionModePageName,
                          Resources.ResourceManager.GetObject("profilePosition") as Image,
                          typeof(PpmOperationModePage)),

                      new PageNode(
                          Resources.ProfileVelocityModePageName,
                          Resources.ResourceManager.GetObject("profileMode") as Image,
                          typeof(PvmOperationModePage)),

                      new PageNode(
                          Resources.DriveControlledMovesPageName,
                          Resources.ResourceManager.GetObject("editPath16") as Image,
                          typeof(DriveControlledMovesPage)),
                  }));

            // Parameter access, load/save and analog I/O pages are always present for CoE; only
            // the digital I/O page depends on the device.
            var miscNodes = new List<PageNode>()
                                {
                                    new PageNode(
                                        Resources.ParametersPageName, 
                                        Resources.ResourceManager.GetObject("detail16") as Image, 
                                        typeof(ParameterAccessPage)),

                                    new PageNode(
                                        Resources.LoadSaveParametersPageName, 
                                        Resources.ResourceManager.GetObject("driveStore16") as Image, 
                                        typeof(LoadSaveParametersPage)),

                                    new PageNode(
                                        Resources.AnalogIOConfigurationPageName, 
                                        Resources.ResourceManager.GetObject("driveAnalogOutput16") as Image, 
                                        typeof(AnalogConfigurationPage)),
                                };
            // The digital I/O page is added last, and only when the vendor and product check
            // passes.
            if (HasDigitalIO(device))
            {
                miscNodes.Add(new PageNode(
                                  Resources.DigitalIOConfigurationPageName,
                                  Resources.ResourceManager.GetObject("driveOutput16") as Image,
                                  typeof(IOConfigurationPage)));
            }
            // The optional entry must be added before this line, because ToArray copies the list
            // into the group node.
            pageTree.Add(new PageNode(
                  Resources.MiscellaneousPageName,
                  Resources.ResourceManager.GetObject("folder16") as Image,
                  typeof(ParameterAccessPage),
                  miscNodes.ToArray()));

            return pageTree;
        }

        //Pages for SoE drives
        private IEnumerable<PageNode> GetSoEPages(Device device, object userState)
        {
            // The SoE tree shares its first three groups with CoE but has no modes-of-operation
            // group. It adds a data logger page to miscellaneous and ends with a standalone group.
            var pageTree = new List<PageNode>();

            pageTree.Add(new PageNode(
                  Resources.MotorControlPageName,
                  Resources.ResourceManager.GetObject("speedometer16") as Image,
                  typeof(MotorConfigurationPage),
                  new PageNode[]
                  {
                      new PageNode(
                          Resources.MotorConfigurationPageName,
                          Resources.ResourceManager.GetObject("settings16") as Image,
                          typeof(MotorConfigurationPage)),

                      new PageNode(
                          Resources.CurrentControllerTuningPageName,
                          Resources.ResourceManager.GetObject("tune16") as Image,
                          typeof(CurrentControllerTuningPage)),

                      new PageNode(
                          Resources.FOIDQAlignmentAlgorithmPageName,
                          Resources.ResourceManager.GetObject("magnet16") as Image,
                          typeof(DqAlignmentPage))
                  }));

            pageTree.Add(new PageNode(
                  Resources.ServoControlPageName,
                  Resources.ResourceManager.GetObject("driveSettings16") as Image,
                  typeof(StateFeedbackPage),
                  new PageNode[]
                  {
                      new PageNode(
                          Resources.ScalingPageName, 
                          Resources.ResourceManager.GetObject("scalingPage") as Image, 
                          typeof(SoEScalingPage)),

                      new PageNode(
                          Resources.StateFeedbackConfigurationPageName,
                          Resources.ResourceManager.GetObject("feedback16") as Image,
                          typeof(StateFeedbackPage)),

                      new PageNode(
                          Resources.VelocityControllerTuningPageName,
                          Resources.ResourceManager.GetObject("sliders16") as Image,
                          typeof(VelocityControllerTuningPage))
                  }));

            pageTree.Add(new PageNode(
                  Resources.GraphsPageName,
                  Resources.ResourceManager.GetObject("chart16") as Image,
                  typeof(ChartsPage),
                  new PageNode[]
                  {
                      new PageNode(
                          Resources.PositionCurrentVelocityPageName,
                          Resources.ResourceManager.GetObject("graph16") as Image,
                          typeof(ChartsPage)),

                      new PageNode(
                          Resources.CircleGraphPageName,
                          Resources.ResourceManager.GetObject("circle16") as Image,
                          typeof(CircleGraphPage)),
                  }));
            // Unlike the CoE version, the analog I/O page here is conditional, and a data logger
            // page is always included.
            var miscNodes = new List<PageNode>()
                                {
                                    new PageNode(
                                        Resources.ParametersPageName, 
                                        Resources.ResourceManager.GetObject("detail16") as Image, 
                                        typeof(ParameterAccessPage)),

                                    new PageNode(
                                        Resources.LoadSaveParametersPageName, 
                                        Resources.ResourceManager.GetObject("driveStore16") as Image, 
                                        typeof(LoadSaveParametersPage)),

                                    new PageNode(
                                        Resources.DataLoggerPageName, 
                                        Resources.ResourceManager.GetObject("log16") as Image, 
                                        typeof(DataLoggerConfigurationPage)),
                                };
            // The analog page is checked and added before the digital page, so when both apply
            // analog is listed first.
            if (HasAnalogIO(device))
            {
                miscNodes.Add(new PageNode(
                                  Resources.AnalogIOConfigurationPageName,
                                  Resources.ResourceManager.GetObject("driveAnalogOutput16") as Image,
                                  typeof(AnalogConfigurationPage)));
            }
            if (HasDigitalIO(device))
            {
                miscNodes.Add(new PageNode(
                                  Resources.DigitalIOConfigurationPageName,
                                  Resources.ResourceManager.GetObject("driveOutput16") as Image,
                                  typeof(IOConfigurationPage)));
            }

            // The optional I/O entries must already be in miscNodes at this point, because ToArray
            // copies the list into the group node.
            pageTree.Add(new PageNode(
                  Resources.MiscellaneousPageName,
                  Resources.ResourceManager.GetObject("folder16") as Image,
                  typeof(ParameterAccessPage),
                  miscNodes.ToArray()));

            // The standalone group is the last group, holding the drive-controlled moves, homing
            // and stroking pages.
            pageTree.Add(new PageNode(
                  Resources.StandalonePageName,
                  Resources.ResourceManager.GetObject("folder16") as Image,
                  typeof(DriveControlledMovesPage),
                  new[]
                  {
                      new PageNode(
                          Resources.DriveControlledMovesPageName,
                          Resources.ResourceManager.GetObject("editPath16") as Image,
                          typeof(DriveControlledMovesPage)),

                      new PageNode(
                          Resources.DriveControlledHomingPageName,
                          Resources.ResourceManager.GetObject("homingMode") as Image,
                          typeof(DchOperationModePage)),

                      new PageNode(
                          Resources.DriveControlledStrokingPageName,
                          Resources.ResourceManager.GetObject("stroking") as Image,
                          typeof(DcsOperationModePage)),
                  }));

            return pageTree;
        }

        /// <summary>
        /// Returns false for any device whose VendorId is neither of the two listed values,
        /// whatever its product code.
        /// </summary>
        private bool HasAnalogIO(Device device)
        {
            var result = false;
            // Only for these two vendor ids is the decision passed to the product code's HasIO
            // check.
            if (device.VendorId == 1285 || device.VendorId == 16778501)
            {
                // The products with I/O, as the Connections module lists them.
                result = device.ProductCode.HasIO();
            }
            return result;
        }
        /// <summary>
        /// Uses the same vendor and product test as HasAnalogIO, so on SoE drives the analog and
        /// digital I/O pages are either both shown or both hidden.
        /// </summary>
        private bool HasDigitalIO(Device device)
        {
            var result = false;
            if (device.VendorId == 1285 || device.VendorId == 16778501)
            {
                // The products with I/O, as the Connections module lists them.
                result = device.ProductCode.HasIO();
            }
            return result;
        }
    }
}
