/*
 * Script-callable endpoints for the test-resources, test-plan and test-lab trees. Tree loads read
 * node providers held in session and return an empty array when a provider is absent, and collapse
 * calls pass node state to the same providers. Edits go through presenters taken from the
 * session's iPCPresenter. Deletes first point the presenter's selection at the parent folder and
 * set an override flag, then dispatch on the node-type string. Check methods ask the presenters
 * whether folders, tests, scripts or test sets still hold checked-out items, instances or runs,
 * and return plain booleans or small result objects to the client.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Services;
using IXVEVO.LT.PCS.Timeslots;
using IXVEVO.LT.PCS.Timeslots.DataClasses;
using IXVEVO.PC.BL.Testplan;
using IXVEVO.PC.BL.Testplan.QTP;
using IXVEVO.PC.BL.Testplan.Services;
using IXVEVO.PC.BL.Testplan.Services.Generation3;
using IXVEVO.PC.BL.Testplan.Tests;
using IXVEVO.PC.DataProcessor;
using IXVEVO.PC.Web.UI;
using IXVEVO.PC.Web.UI.Helpers;
using IXVEVO.PC.Web.UI.UserSite;
using IXVEVO.PC.Web.Data.Fetchers;
using IXVEVO.PC.Online.Presentation;
using IXVEVO.PC.Web.Presentation.Api;
using IXVEVO.PC.Web.Presentation.Layout;
using Telerik.Web.UI;
using System;
using IXVEVO.PC.Web.UI.Services;
using Newtonsoft.Json;
using IXVEVO.PC.ACLIB;
using HP_PC_Topology;
using IXVEVO.PC.QC.Common;
using IXVEVO.PC.Common;
using IXVEVO.PC.Web.Model.Impl;
using IXVEVO.PC.Web.Model.Api;
using IXVEVO.PC.BL.Runs;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Web.Data.Fetchers.Runs;
using IXVEVO.PC.BL.Runs.Impl;
using IXVEVO.PC.Web.Presentation.ViewModel;
using Node = IXVEVO.PC.Web.UI.GenericTree.Node;


namespace Services
{
    /// <summary>
    /// This service interacts with the current configured ALM Project.
    /// </summary>
    [WebService(Namespace = "http://software.example/PerformanceCenter/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class TestResourcesService : WebService
    {
        /// <summary>
        /// Shared by every instance of this service. Errors are logged with an empty message
        /// together with the exception.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(TestResourcesService));

        [WebMethod(true)]
        public RadTreeNodeData[] LoadTestResourcesNodes(RadTreeNodeData node, object context)
        {
            // A session with no resources tree, as after Refresh, yields no child nodes rather
            // than an error.
            if(TypedSession.LoadTestResourcesNodes == null) return new RadTreeNodeData[0];

            return TypedSession.LoadTestResourcesNodes.GetNodes(node);
        }

        [WebMethod(true)]
        public void Refresh()
        {
            // Refetches monitor-profile data and drops the session tree, so LoadTestResourcesNodes
            // returns an empty array until the session tree is set again.
            TypedSession.iPCPresenter.GetMonitorProfilesPresenter().RefreshFetchers();
            TypedSession.LoadTestResourcesNodes = null;
        }

        [WebMethod(true)]
        public bool TestResourcesTreePaste(int selectedNodeIdToCopy, int nodeToPasteParentId, string nodeType)
        {
            IXVEVO.PC.Web.Presentation.Api.IMonitorProfilesPresenter monitorProfilesPresenter = TypedSession.iPCPresenter.GetMonitorProfilesPresenter();

            if (monitorProfilesPresenter != null)
            {
                monitorProfilesPresenter.Copy(selectedNodeIdToCopy, nodeToPasteParentId, nodeType);
            }

            // Reports true whether or not a presenter was found. Any exception from Copy reaches
            // the caller.
            return true;
        }

        [WebMethod(true)]
        public int TestResourcesTreeCutPaste(int selectedNodeIdToCopy, int nodeToPasteParentId, string nodeType)
        {
            IXVEVO.PC.Web.Presentation.Api.IMonitorProfilesPresenter monitorProfilesPresenter = TypedSession.iPCPresenter.GetMonitorProfilesPresenter();

            if (monitorProfilesPresenter != null)
            {
                // Passes through the presenter's result; 0 is returned only when there is no
                // presenter.
                return monitorProfilesPresenter.Update(selectedNodeIdToCopy, nodeToPasteParentId, nodeType);
            }

            return 0;
        }

        [WebMethod(true)]
        public void TestResourcesSetNodeCollpsed(string nodeId, string nodeType)
        {
            // With no tree in the session (Refresh clears it until the tree is drawn again) there
            // is no node state to keep.
            TypedSession.LoadTestResourcesNodes?.SetNodeAsCollapsed(nodeId, nodeType);
        }

        [WebMethod(true)]
        public bool Delete(string selectedNodeId, string selectedNodetype, string selectedNodeParentId)
        {
            IMonitorProfilesPresenter monitorProfilesPresenter = TypedSession.iPCPresenter.GetMonitorProfilesPresenter();
            if (monitorProfilesPresenter != null)
            {
                try
                {
                    if (selectedNodeParentId != null)
                    {
                        // Moves the selection to the deleted node's parent folder before deleting;
                        // for parent "7" the selection becomes "resource-folder:7". With no
                        // parent, folder 1 is selected.
                        monitorProfilesPresenter.SetSelectedNodeMonitorProfiles("resource-folder:" + selectedNodeParentId);
                    }
                    else
                    {
                        monitorProfilesPresenter.SetSelectedNodeMonitorProfiles("resource-folder:1");
                    }
                    monitorProfilesPresenter.OverrideUserSelectionMonitorProfiles = true;
                    // A "resource-folder" returns the presenter's own result. Any other type
                    // string is deleted as a single item and reports true.
                    switch (selectedNodetype)
                    {
                        case "resource-folder": return monitorProfilesPresenter.DeleteResourceFolder(int.Parse(selectedNodeId));
                        default:
                            monitorProfilesPresenter.Delete(int.Parse(selectedNodeId));
                            return true;
                    }
                }
                catch (Exception e)
                {
                    // Any failure, including a non-numeric id rejected by int.Parse, is logged and
                    // reported as false instead of being thrown.
                    _logger.Error("", e);
                    return false;
                }
            }

            return false;
        }
    }

    [WebService(Namespace = "http://software.example/PerformanceCenter/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class TestPlanService : WebService
    {
        /// <summary>
        /// Filled on first use by NodesDictionary and reused for the rest of this service object's
        /// life.
        /// </summary>
        private Dictionary<string, Node[]> _nodesDictionary;

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(TestPlanService));

        [WebMethod(true)]
        public RadTreeNodeData[] LoadTestLabNodes(RadTreeNodeData node, object context)
        {
            // As with the other tree loads, a missing session provider gives an empty array.
            if (TypedSession.TestLabNodes == null) return new RadTreeNodeData[0];

            return TypedSession.TestLabNodes.GetNodes(node);
        }

        [WebMethod(true)]
        public RadTreeNodeData[] LoadTestPlanNodes(RadTreeNodeData node, object context)
        {
            if (TypedSession.TestPlanNodes == null) return new RadTreeNodeData[0];

            return TypedSession.TestPlanNodes.GetNodes(node);
        }

        [WebMethod(true)]
        public void TestPlanSetNodeCollpsed(string nodeId, string nodeType)
        {
            TypedSession.TestPlanNodes?.SetNodeAsCollapsed(nodeId, nodeType);
        }

        [WebMethod(true)]
        public void TestsetsSetNodeCollpsed(string nodeId, string nodeType)
        {
            TypedSession.TestLabNodes?.SetNodeAsCollapsed(nodeId, nodeType);
        }

        [WebMethod(true)]
        public RadTreeNodeData[] LoadTestPlanNodesFiltered(RadTreeNodeData node, object context)
        {
            if (TypedSession.TestPlanNodesFiltered == null) return new RadTreeNodeData[0];

            return TypedSession.TestPlanNodesFiltered.GetNodes(node);
        }

        private Dictionary<string, Node[]> NodesDictionary
        {
            get
            {
                if (_nodesDictionary == null)
                {
                    // Groups every test-plan node by its parent under the key
                    // "ParentId:ParentType"; for example, the children of folder 10 sit under
                    // "10:test-folder".
                    _nodesDictionary = TypedSession.iPCPresenter.GetTestPlanPresenter().GetTestPlanNodes().GroupBy(n => n.ParentId + ":" + n.ParentType)
                    .ToDictionary(a => a.Key, a => a.ToArray());
                }
                return _nodesDictionary;
            }
        }

        /// <summary>
        /// Returns true if any direct child of the folder is checked out, and otherwise recurses
        /// into its child test folders. Suppose folder 10 holds test 20 and folder 30, and folder
        /// 30 holds checked-out test 40. The lookup for "10:test-folder" finds no checked-out
        /// child, the recursion into 30 finds test 40, and true is returned. A folder with no entry
        /// in the dictionary gives false.
        /// </summary>
        [WebMethod(true)]
        public bool IsNodeContainCheckedOutNodes(string folderId)
        {
            Node[] nodes;

            NodesDictionary.TryGetValue(folderId + ":test-folder", out nodes);


            if (nodes != null)
            {
                // IsCheckedOut is nullable, and null counts as not checked out.
                if (nodes.Any(node => node.IsCheckedOut != null && (bool)node.IsCheckedOut))
                {
                    return true;
                }
                else
                {
                    //filtering only test folders to go over their children
                    foreach (var node in nodes)
                    {
                        if ((node.Type == "test-folder") && IsNodeContainCheckedOutNodes(node.Id))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        [WebMethod(true)]
        public RadTreeNodeData[] LoadTimeslotsTestPlanNodes(RadTreeNodeData node, object context)
        {
            if (TypedSession.TimeslotsTestPlanNodes == null) return new RadTreeNodeData[0];

            return TypedSession.TimeslotsTestPlanNodes.GetNodes(node);
        }

        [WebMethod(true)]
        public bool TestPlanTreeDelete(string selectedNodeId, string selectedNodetype, string selectedNodeParentId)
        {
            var testPlanPresenter = TypedSession.iPCPresenter.GetTestPlanPresenter();
            if (testPlanPresenter != null)
            {
                // The parent folder becomes the selected node. A null parent or "unattached" falls
                // back to folder 2.
                if (selectedNodeParentId != null && selectedNodeParentId != "unattached")
                {
                    testPlanPresenter.SetSelectedNode("test-folder:" + selectedNodeParentId);
                }
                else
                {
                    testPlanPresenter.SetSelectedNode("test-folder:2");
                }
                testPlanPresenter.OverrideUserSelection = true;
                // Only performance tests catch failures and report false. The other types return
                // the presenter's result, and their exceptions, such as int.Parse on a bad id,
                // reach the caller. Unknown types return false.
                switch (selectedNodetype)
                {
                    case "test-folder": return testPlanPresenter.DeleteTestFolder(int.Parse(selectedNodeId));
                    case "PERFORMANCE-TEST":
                        try
                        {
                            testPlanPresenter.DeleteTest(int.Parse(selectedNodeId));
                            return true;
                        }
                        catch (Exception)
                        {
                            return false;
                        }

                    case "DB-TEST": return testPlanPresenter.DeleteScript(int.Parse(selectedNodeId));
                    case "QUICKTEST_TEST": return testPlanPresenter.DeleteQTPScript(int.Parse(selectedNodeId));
                    case "JMETER-TEST": return testPlanPresenter.DeleteJMeterScript(int.Parse(selectedNodeId));
                    case "SERVICE-TEST": return testPlanPresenter.DeleteST(int.Parse(selectedNodeId));
                    default: return false;
                }
            }

            return false;
        }

        [WebMethod(true)]
        public bool TestPlanTreeCheckIfScriptIsUsed(string selectedNodeId)
        {

            var testPlanPresenter = TypedSession.iPCPresenter;
            try
            {
                // Errors are logged and rethrown, so false comes back only when there is no
                // session presenter.
                if (testPlanPresenter != null)
                {
                    return testPlanPresenter.GetScriptsPresenter().IsUsedInTests(int.Parse(selectedNodeId));
                }
            }
            catch (Exception e)
            {
                _logger.Error("", e);
                throw;
            }
            return false;
        }

        [WebMethod(true)]
        public bool TestSetTreeCheckIfTestSetHasTestInstances(string selectedNodeId)
        {
            var testPlanPresenter = TypedSession.iPCPresenter;
            try
            {
                if (testPlanPresenter != null)
                {
                    // The session presenter itself is cast to ITestSetPresenter, so it must
                    // implement that interface. A failed cast is logged and rethrown like any
                    // other error.
                    return ((ITestSetPresenter)testPlanPresenter).ContainsTestInstances(int.Parse(selectedNodeId));
                }
            }
            catch (Exception e)
            {
                _logger.Error("", e);
                throw;
            }
            return false;
        }

        [WebMethod(true)]
        public bool TestPlanTreeCheckIfTestHasTestInstances(string selectedNodeId)
        {
            // True when the helper returns at least one load-test instance for the test.
            return GetTestPlanTreeTestInstances(selectedNodeId).Count > 0;
        }

        private static IList<ITestInstance> GetTestPlanTreeTestInstances(string selectedNodeId)
        {
            var testPlanPresenter = TypedSession.iPCPresenter;
            try
            {
                if (testPlanPresenter != null)
                {
                    // Relies on the same cast of the session presenter to ITestSetPresenter as the
                    // test-set check above.
                    return ((ITestSetPresenter)testPlanPresenter).GetAllLoadTestInstances(int.Parse(selectedNodeId));
                }
            }
            catch (Exception e)
            {
                _logger.Error("", e);
                throw;
            }
            return null;
        }

        [WebMethod(true)]
        public object TestPlanTreeIsTestHasOnlyOneInstancesReturnHisId(string selectedNodeId)
        {
            var instances = GetTestPlanTreeTestInstances(selectedNodeId);
            // With a single instance of id 42 the result is { condition = true, id = 42 }; with
            // zero or several instances it is { condition = false, id = -1 }.
            return new { condition = instances.Count == 1, id = instances.Count == 1 ? instances.FirstOrDefault().Id : -1 };

        }

        [WebMethod(true)]
        public bool TestLabCheckIfProjectHasTestSets()
        {
            var testSetPresenter = TypedSession.iPCPresenter.GetTestSetPresenter();
            try
            {
                if (testSetPresenter != null)
                {
                    // Errors are logged and rethrown; false comes back only without a test-set
                    // presenter.
                    return testSetPresenter.IsPCTestSetExists();
                }
            }
            catch (Exception e)
            {
                _logger.Error("", e);
                throw;
            }
            return false;
        }

        [WebMethod(true)]
        public bool IsTestInstanceHasRuns(int id)
        {
            Fetcher<IXVEVO.PC.BL.Runs.IRun, IRunBL> runsFetcher = new RunsFetcher();
            
            // Loads runs for the TillToday range and scans them in memory for a matching instance
            // id.
            var runs = runsFetcher.Get(IXVEVO.PC.Platform.Common.DateRange.TillToday);

            return runs.Any(run => run.TestInstanceId == id);
        }

        [WebMethod(true)]
        public bool TestSetTreeDelete(string selectedNodeId, string selectedNodetype)
        {
            var testPlanPresenter = TypedSession.iPCPresenter;
            if (testPlanPresenter != null)
            {
                switch (selectedNodetype)
                {
                    // Folders and test sets return the presenter's result; any other type string
                    // returns false without deleting.
                    case "test-set-folder": return ((ITestSetPresenter)testPlanPresenter).DeleteTestSetFolder(int.Parse(selectedNodeId));
                    case "test-set": return ((ITestSetPresenter)testPlanPresenter).DeleteTestSet(int.Parse(selectedNodeId));

                    default: return false;
                }
            }
            return false;
        }

        [WebMethod(true)]
        public void DeleteTestInstance(int id)
        {
            // Nothing is caught here, so errors reach the caller.
            TypedSession.iPCPresenter.GetTestSetPresenter().DeleteSpecificInstance(id);
        }

        [WebMethod(true)]
        public bool TestPlanTreePaste(int selectedNodeIdToCopy, int nodeToPasteParentId, string nodeType)
        {
            var testPlanPresenter = TypedSession.iPCPresenter.GetTestPlanPresenter();
            if (testPlanPresenter != null)
            {
                testPlanPresenter.Copy(selectedNodeIdToCopy, nodeToPasteParentId, nodeType);
            }

            // Reports true whether or not a presenter exists. Exceptions from Copy reach the
            // caller.
            return true;
        }

        [WebMethod(true)]
        public int TestPlanTreeCutPaste(int selectedNodeIdToCopy, int nodeToPasteParentId, string nodeType)
        {
            // Refuses the move while any run of this test is initializing, returning 5 before
            // anything is updated. Otherwise it returns the presenter's Update result, or 0 when
            // there is no presenter.
            foreach (IXVEVO.PC.Web.Model.Api.IRun run in TypedSession.iPCPresenter.GetRunsPresenter().GetRunsByTest(selectedNodeIdToCopy))
            {
                if (run.TestId == selectedNodeIdToCopy && run.StateValueAsString == QCListNames.ListNames.RN_STATE_INITIALIZING)
                {
                    return 5; //Operation_Is_Executing_Run
                }
            }
            var testPlanPresenter = TypedSession.iPCPresenter.GetTestPlanPresenter();

            if (testPlanPresenter != null)
            {
                return testPlanPresenter.Update(selectedNodeIdToCopy, nodeToPasteParentId, nodeType);
            }

            return 0;
        }
    }
}
