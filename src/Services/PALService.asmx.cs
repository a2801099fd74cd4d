/*
 * Exposes the PAL scenario screen to script callers. Callers can read a data set's analysis state
 * and scenario, start an analysis, and edit flows, pages, blocks, scripts, run-time settings and
 * network virtualization. Most methods take the selected data set Id from
 * TypedSession.iPCPresenter and pass it, with their own arguments, to the PAL scenario presenter,
 * so results follow whatever data set the session has selected. ToggleBlockState instead takes the
 * Id from the PAL data set presenter, and GetScenarioByID takes it from the caller. The service
 * keeps no fields of its own. The anonymous objects that some methods return reach the caller as
 * JSON objects with those property names.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.Services;
using System.Web.Script.Services;
using IXVEVO.PC.PAL.PresentationModel.Model.Scenario;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.UI.UserSite.Services;
using PALConstants = IXVEVO.PC.PAL.PresentationModel.Model.Scenario.Constants;
using Constants = IXVEVO.PC.Web.Presentation.Constants;
using Newtonsoft.Json;
using System.Web.Script.Serialization;
using IXVEVO.PC.PAL.PresentationModel.Api;
using IXVEVO.PC.Web.Presentation.Api;

namespace IXVEVO.PC.Web.UI.UserSite.Services
{
    /// <summary>
    /// Summary description for PALService
    /// </summary>
    [WebService(Namespace = "http://software.example/PerformanceCenter/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    [ScriptService]
    public class PALService : System.Web.Services.WebService
    {
        /// <summary>
        /// Each method here is marked WebMethod(true), so it runs with ASP.NET session state
        /// enabled.
        /// </summary>
        [WebMethod(true)]
        public Object GetDataSetState()
        {
            var dataSetId =
                TypedSession.iPCPresenter.SelectedDataSetId;

            var scenarioStatusPresenter = TypedSession.iPCPresenter.GetPalScenarioPresenter();
            var status = scenarioStatusPresenter.GetSWATStatus(dataSetId);
            // state is sent as the enum's name string, and permissions come from the test set
            // presenter, so one call returns both the analysis status and those permissions.
            return new { state = status.State.ToString(), progress = status.Status,Scenario=status.Scenario, permissions= TypedSession.iPCPresenter.GetTestSetPresenter().Permissions };
        }

        [WebMethod(true)]
        public void ToggleBlockState(bool expand, int blockId=0)
        {
            var presenter = TypedSession.iPCPresenter.GetPalScenarioPresenter();
            // This Id comes from the PAL data set presenter, unlike the
            // iPCPresenter.SelectedDataSetId used by the other methods.
            var dataSetId = TypedSession.iPCPresenter.GetPALDataSetPresenter().SelectedDataSetId;
            // blockId 0, the default, acts on every action block at once, with expand choosing
            // expand or collapse; any other Id toggles only that block and ignores expand.
            if (blockId  == 0)
            {
                if (expand)
                    presenter.ExpendAllActions(dataSetId);
                else
                    presenter.CollapseAllActions(dataSetId);
            }
            else
                presenter.ToggleActionIsCollapsed(dataSetId, blockId);
        }

        [WebMethod(true)]
        public void ShowHiddenIsClicked(bool showHidden)
        {
            // Stores the flag on the scenario presenter and returns nothing.
            TypedSession.iPCPresenter.GetPalScenarioPresenter().ShowHidden = showHidden;
        }
        
        [WebMethod(true)]
        public Scenario GetAnalysisResult()
        {
            var datasetID = TypedSession.iPCPresenter.SelectedDataSetId;
            // This is the same lookup as GetScenarioByID, applied to the selected data set.
            return TypedSession.iPCPresenter.GetPalScenarioPresenter().GetScenarioByDataSetId(datasetID);
        }

        [WebMethod(true)]
        public void AnalyseDataSet()
        {
            var datasetID = TypedSession.iPCPresenter.SelectedDataSetId;
            // Starts the analysis and returns nothing; GetDataSetState reads the data set's state
            // and progress.
            TypedSession.iPCPresenter.GetPalScenarioPresenter().AnalyseDataset(datasetID);
        }

        [WebMethod(true)]
        public Scenario UpdateCovarageFilter(int filter)
        {
            var datasetID = TypedSession.iPCPresenter.SelectedDataSetId;
            // Returns the scenario the presenter gives back after applying the filter value, so
            // the caller gets it in the same call.
            return TypedSession.iPCPresenter.GetPalScenarioPresenter().UpdateFilter(datasetID, filter);
        }

        [WebMethod(true)]
        public Scenario GetCurrentScenario()
        {
            var datasetId = TypedSession.iPCPresenter.SelectedDataSetId;
            // Forwards to GetScenarioByID with the selected Id, so the result matches
            // GetAnalysisResult.
            return GetScenarioByID(datasetId);
        }

        [WebMethod(true)]
        public Object ToggleFlowVisibility(int flowID)
        {
            var datasetId = TypedSession.iPCPresenter.SelectedDataSetId;
            var scenario = TypedSession.iPCPresenter.GetPalScenarioPresenter().ToggleFlowVisability(datasetId, flowID);
            // Only the summary, pages and action blocks of the returned scenario are sent, not the
            // whole Scenario.
            return new { scenarioSummary = scenario.ScenarioSummary,
                        scenarioPages =scenario.Pages,
                        actionBlocks = scenario.ActionBlocks};
        }

        [WebMethod(true)]
        public Object TogglePageVisibility(int pageId)
        {
            var datasetId = TypedSession.iPCPresenter.SelectedDataSetId;
            var scenario = TypedSession.iPCPresenter.GetPalScenarioPresenter().TogglePageVisability(datasetId, pageId);
            // This sends sessionless groups where ToggleFlowVisibility sends action blocks.
            return new
            {
                scenarioSummary = scenario.ScenarioSummary,
                scenarioPages = scenario.Pages,
                sessionlessGroups = scenario.SessionlessGroups
            };
        }

        [WebMethod(true)]
        public Scenario GetScenarioByID(int dataSetID)
        {
            // Uses the Id from the caller instead of the session's selection, so any data set can
            // be read.
            return TypedSession.iPCPresenter.GetPalScenarioPresenter().GetScenarioByDataSetId(dataSetID);
        }

        [WebMethod(true)]
        public void SetScript(int scriptId, int flowId)
        {
            var datasetId = TypedSession.iPCPresenter.SelectedDataSetId;
            // Sets a flow's script in the selected data set; SetSessionlessScript does the same
            // for a sessionless group.
            TypedSession.iPCPresenter.GetPalScenarioPresenter().SetScript(datasetId, scriptId, flowId);
        }

        [WebMethod(true)]
        public void SetSessionlessScript(int scriptId, int sessionlessGroupId)
        {
            var datasetId = TypedSession.iPCPresenter.SelectedDataSetId;
            TypedSession.iPCPresenter.GetPalScenarioPresenter().SetSessionlessScript(datasetId, scriptId, sessionlessGroupId);
        }

        [WebMethod(true)]
        public void SetRTS(int flowId, string runTimeSettings, string runLogic)
        {
            var datasetId = TypedSession.iPCPresenter.SelectedDataSetId;
            // runTimeSettings and runLogic are passed on as the strings given; nothing here parses
            // them.
            TypedSession.iPCPresenter.GetPalScenarioPresenter().SetRTS(datasetId, flowId, runTimeSettings, runLogic);
        }

        [WebMethod(true)]
        public Object SetPageName(string newName, int pageId)
        {
            var datasetId = TypedSession.iPCPresenter.SelectedDataSetId;
            int blockColor = 0;
            // The value ChangePageName returns goes back as type, and the out parameter supplies
            // color, so the caller gets both in one object.
            var newId = TypedSession.iPCPresenter.GetPalScenarioPresenter().ChangePageName(datasetId, newName, pageId, out blockColor);
            
            return new { type = newId, color = blockColor };
        }

        [WebMethod(true)]
        public int SetPageColor(string newColor,int pageId)
        {
            var datasetId = TypedSession.iPCPresenter.SelectedDataSetId;
            int color;
            // The color arrives as text and the presenter's int result comes back through the out
            // parameter, which is returned as is.
            TypedSession.iPCPresenter.GetPalScenarioPresenter().ChangePageColor(datasetId, newColor, pageId, out color);
            return color;
        }

        [WebMethod(true)]
        public Object SetBlockName(string newName, int blockId)
        {
            var datasetId = TypedSession.iPCPresenter.SelectedDataSetId;
            int blockColor = 0;
            // This has the same shape as SetPageName, but it renames an action block.
            var newId = TypedSession.iPCPresenter.GetPalScenarioPresenter().ChangeBlockName(datasetId, newName, blockId, out blockColor);

            return new { type = newId, color = blockColor };
        }


        [WebMethod(true)]
        public void SetNetworkVirtualizationState(bool enabled, string state)
        {
            var datasetId = TypedSession.iPCPresenter.SelectedDataSetId;
            // enabled and state are forwarded unchanged for the selected data set.
            TypedSession.iPCPresenter.GetPalScenarioPresenter().SetNetworkVirtualizationState(datasetId, enabled, state);

        }

        [WebMethod(true)]
        public string GetTemplateScriptName(int flowId)
        {
            var datasetId = TypedSession.iPCPresenter.SelectedDataSetId;
            // Looks up the template script name for a flow; the sessionless variant below takes a
            // group index instead.
            return TypedSession.iPCPresenter.GetPalScenarioPresenter().GetTemplateScriptName(datasetId, flowId);
        }

        [WebMethod(true)]
        public string GetSessionlessTemplateScriptName(int groupIndex)
        {
            var datasetId = TypedSession.iPCPresenter.SelectedDataSetId;
            return TypedSession.iPCPresenter.GetPalScenarioPresenter().GetSessionlessTemplateScriptName(datasetId, groupIndex);
        }

        [WebMethod(true)]
        public bool IsNvInstalled()
        {
            // Reads a LocationManager flag and needs no selected data set.
            return LocationManager.IsNetworkVirtualizationInstalled;
        }
    }
}
