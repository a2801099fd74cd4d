/*
 * Serves script-callable web methods that read and save a group's run-time settings, run logic and
 * AED data, either from a design load test in the session or from a running test's design group. A
 * second set of methods does the same for a flow in a dataset through the session's scenario
 * presenter. Each group request first resolves the Group with GetGroup, then wraps its stored
 * settings strings in a RunTimeSettings object, which converts them to and from JSON. Saves write
 * the converted strings back onto the Group, and only the run-time path persists them through
 * SaveGroup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.Web.LoadTest;
using IXVEVO.PC.Web.Presentation;
using IXVEVO.PC.Online.PresentationModel.Interface;
using IXVEVO.PC.Online.PresentationModel;
using IXVEVO.PC.RTS.BL;
using IXVEVO.LT.Logger;
using System.Xml;
using IXVEVO.PC.Web.Presentation.Api;

namespace IXVEVO.PC.Web.UI.UserSite.Services
{
    [WebService(Namespace = "http://software.example/PerformanceCenter/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class RTSService : System.Web.Services.WebService
    {
        /// <summary>
        /// One logger shared by every instance; it records AED parse failures and the raw settings
        /// strings.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(RTSService));

        /// <summary>
        /// Cached by DesignGroupPresenter on first use; later calls on the same instance reuse it
        /// whatever runId they pass.
        /// </summary>
        private IDesignGroupPresenter _presenter;

        /// <summary>
        /// The true argument turns on session state, which TypedSession and the Session.Add call in
        /// ExportAed depend on.
        /// </summary>
        [WebMethod(true)]
        public object GetRtsSettings(int scriptId, string groupName, int testId, bool isRunTime,  int runId)
        {            
            Group group = GetGroup(isRunTime, scriptId, groupName, testId, runId);
            RunTimeSettings rts = GetRunTimeSettings(group);
            string threadCurCulture = System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName;
            // TwoLetterISOLanguageName gives "zh" for every Chinese culture, for example zh-TW, so
            // all of them are sent to the client as "zh-cn"; other languages stay as their
            // two-letter code.
            if (threadCurCulture == "zh")
            {
                threadCurCulture = "zh-cn";
            }
            return new
            {
                cfg = rts.GetCfgJson(),
                usp = rts.GetUspJson(),
                usr = rts.GetUsrJson(),
                aed = GetAed(group, rts),
                dfe = rts.GetDfeJson(),
                webServices = rts.GetWebServicesJson(),
                nativeMobile = rts.GetMobileSettingsJson(),
                isReadOnlyUI = IsReadOnlyUI(isRunTime, testId, group),
                isSharedRTS = IsSharedRTS(scriptId),
                thread_cur_culture = threadCurCulture
            };
        }

        [WebMethod(true)]
        public object GetRtsSettingsPAL(int flowId, int datasetId)
        {
            RunTimeSettings rts;
            string threadCurCulture = System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName;
            if (threadCurCulture == "zh")
            {
                threadCurCulture = "zh-cn";
            }

            IPALScenarioPresenter pSP = TypedSession.iPCPresenter.GetPalScenarioPresenter();
            IXVEVO.PC.PAL.Model.Data.FlowRTS rts_flow = pSP.GetRunTimeSettings(datasetId, flowId);
            int script_id = pSP.GetScriptId(datasetId, flowId);
            // A flow with stored settings is built from its own RTS and RunLogic strings;
            // otherwise the script's default settings are loaded from the script id alone.
            if (rts_flow != null)
                rts = new RunTimeSettings(TypedSession.ExternalSessionID, script_id, rts_flow.RTS, rts_flow.RunLogic);
            else
                rts = GetRunTimeSettings(script_id);

            // Same shape as GetRtsSettings so one client can read both, but AED is always empty
            // and the UI is never read-only here.
            return new
            {
                cfg = rts.GetCfgJson(),
                usp = rts.GetUspJson(),
                usr = rts.GetUsrJson(),
                aed = string.Empty,
                dfe = rts.GetDfeJson(),
                webServices = rts.GetWebServicesJson(),
                nativeMobile = rts.GetMobileSettingsJson(),
                isReadOnlyUI = false,
                isSharedRTS = IsSharedRTS(script_id),
                thread_cur_culture = threadCurCulture
            };
        }

        [WebMethod(true)]
        public string GetLrp(int scriptId, string groupName, int testId, bool isRunTime, int runId, string lrpFileName)
        {
            // Keeps only the last path segment, so "dir/sub/x.lrp" becomes "x.lrp" before the name
            // reaches GetLrpJson.
            lrpFileName = System.IO.Path.GetFileName(lrpFileName);

            Group group = GetGroup(isRunTime, scriptId, groupName, testId, runId);
            RunTimeSettings rts = GetRunTimeSettings(group);
            return rts.GetLrpJson(lrpFileName);
        }

        [WebMethod(true)]
        public string GetLrpPAL(int flowId, int datasetId, string lrpFileName)
        {
            lrpFileName = System.IO.Path.GetFileName(lrpFileName);

            int script_id = TypedSession.iPCPresenter.GetPalScenarioPresenter().GetScriptId(datasetId, flowId);
            RunTimeSettings rts = GetRunTimeSettings(script_id);
            return rts.GetLrpJson(lrpFileName);
        }

        private string GetAed(Group group, RunTimeSettings rts)
        {
            // Stored AED XML wins over the script's default AED; an empty or null value, or a bare
            // "<AED />", falls through to GetAedJson.
            if (!String.IsNullOrEmpty(group.Aed))
            {
                if (group.Aed != "<AED />") // this line is added since upgrade from old DB could left the aed as: <AED />
                {
                    try
                    {
                        // Drops anything before the first "<AED", matched without regard to case;
                        // if it is absent IndexOf returns -1, Substring throws, and the catch
                        // falls back to the default AED.
                        string aed = group.Aed.Substring(group.Aed.ToUpper().IndexOf("<AED"));
                        XmlDocument doc = new XmlDocument();
                        // With no resolver, LoadXml does not fetch external DTDs or entities
                        // referenced by the stored text.
                        doc.XmlResolver = null;
                        doc.LoadXml(aed);
                        return rts.ConvertXmlToJson(doc);
                    }
                    catch (Exception ex)
                    {
                        _logger.ErrorEx("Error getting AED details for group {0}. {1}", group.Name, ex);
                    }
                }
            }
            return rts.GetAedJson();
        }

        private bool IsReadOnlyUI(bool isRunTime, int testId, Group group)
        {
            // Any one condition makes the UI read-only. Outside run time the load test's read-only
            // flag or a checked-in versioned test decides; at run time only a group with active
            // Vusers does.
            return IsReadOnlyFromDLT(isRunTime, testId) || IsRunningGroup(isRunTime, group) ||
                IsVersionAndCheckedIn(isRunTime, testId);
        }

        private bool IsReadOnlyFromDLT(bool isRunTime, int testId)
        {
            //if not runtime and DLT is readOnly because of versioning stuff
            DesignLoadTest dlt = GetLoadTestObject(testId);
            // The load test is looked up in the session even at run time, so testId must still
            // index TypedSession.DLTPresenters.
            return (!isRunTime) && dlt.IsReadOnly;
        }

        private bool IsRunningGroup(bool isRunTime, Group group)
        {
            //on a running group in session
            return isRunTime && group.VuserAtActiveStateCount > 0;
        }

        private bool IsVersionAndCheckedIn(bool isRunTime, int testId)
        {
            //checked in version
            DesignLoadTest dlt = GetLoadTestObject(testId);
            // Versioned but not checked out means the design is checked in, so edits are blocked.
            return !isRunTime && (IXVEVO.PC.LTOM.Model.VcHelper.IsVersioned(dlt.LT) && !IXVEVO.PC.LTOM.Model.VcHelper.IsCheckedOut(dlt.LT));
        }

        private bool IsSharedRTS(int scriptId)
        {
            return false;
        }

        [WebMethod(true)]
        public string GetAedDefaults(int scriptId, string groupName, int testId, bool isRunTime, int runId)
        {
            Group group = GetGroup(isRunTime, scriptId, groupName, testId, runId);
            RunTimeSettings rts = GetRunTimeSettings(group);
            return rts.GetAedDefaultsJson();
        }

        [WebMethod(true)]
        public void ExportAed(int scriptId, string groupName, int testId, bool isRunTime, int runId, string aedJson)
        {
            Group group = GetGroup(isRunTime, scriptId, groupName, testId, runId);
            RunTimeSettings rts = GetRunTimeSettings(group);
            // The client JSON is turned back into XML first, so the session keeps the same XML
            // form that Group.Aed stores.
            string aedXml = rts.ConvertJsonToXml(aedJson).OuterXml;
            // Nothing is returned; the XML replaces any earlier value under the "AED" session key.
            Session.Add("AED",aedXml);
        }

        [WebMethod(true)]
        public void SetAedAsDefault(int scriptId, string groupName, int testId, bool isRunTime, int runId, string aedJson)
        {
            Group group = GetGroup(isRunTime, scriptId, groupName, testId, runId);
            RunTimeSettings rts = GetRunTimeSettings(group);
            rts.SetAedAsDefault(aedJson);
        }

        [WebMethod(true)]
        public void SaveChanges(int scriptId, string groupName, int testId, bool isRunTime, int runId,
                                Dictionary<string, object> cfg,
                                Dictionary<string, object> usp,
                                string aed)
        {
            // Flattens the two-level JSON into string maps:
            // {"General":{"Iterations":3,"Name":null}} becomes
            // {"General":{"Iterations":"3","Name":""}}. Every top-level value must be a nested
            // object, or the cast throws.
            var newCfg = cfg.ToDictionary(x => x.Key, x => ((Dictionary<string, object>)x.Value).ToDictionary(y => y.Key, y => y.Value == null ? "" : y.Value.ToString()));
            var newUsp = usp.ToDictionary(x => x.Key, x => ((Dictionary<string, object>)x.Value).ToDictionary(y => y.Key, y => y.Value == null ? "" : y.Value.ToString()));
            // Runs on newCfg before SetRunTimeSettingsData, so that call receives whatever
            // EncryptRtsPasswards leaves in the map.
            EncryptionHelper.EncryptRtsPasswards(newCfg);

            Group group = GetGroup(isRunTime, scriptId, groupName, testId, runId);
            RunTimeSettings rts = GetRunTimeSettings(group);
            rts.SetRunTimeSettingsData(newCfg);
            rts.SetRunLogicData(newUsp);            
            // In design mode the group is the same object held in the load test's GroupsData, so
            // these assignments change it in place without an explicit save.
            group.RunTimeSettings = rts.RTSData;
            group.RunLogic = rts.RunLogicData;
            // Whatever aed string the client sends replaces the stored AED XML, including an empty
            // AED.
            group.Aed = rts.ConvertJsonToXml(aed).OuterXml;
            //if runtime save to design group
            if (isRunTime)
                DesignGroupPresenter(runId).SaveGroup(group);
        }

        [WebMethod(true)]
        public string GetRtsSettingsJMeter(int scriptId, string groupName, int testId, bool isRunTime, int runId)
        {
            Group group = GetGroup(isRunTime, scriptId, groupName, testId, runId);
            // Returns the raw stored string unparsed; JMeter groups keep their JMX settings text
            // in RunTimeSettings.
            return group.RunTimeSettings;            
        }

        [WebMethod(true)]
        public void SaveChangesJMeter(int scriptId, string groupName, string rtxJMX, int testId, bool isRunTime, int runId)
        {
            Group group = GetGroup(isRunTime, scriptId, groupName, testId, runId);
            // Replaces the whole settings string with the client's JMX text, with no conversion or
            // validation.
            group.RunTimeSettings = rtxJMX;
            //if runtime save to design group
            if (isRunTime)
                DesignGroupPresenter(runId).SaveGroup(group);
        }

        [WebMethod(true)]
        public void SaveChangesPAL(int flowId, int datasetId, Dictionary<string, object> cfg, Dictionary<string, object> usp, string aed)
        {
            var newCfg = cfg.ToDictionary(x => x.Key, x => ((Dictionary<string, object>)x.Value).ToDictionary(y => y.Key, y => y.Value == null ? "" : y.Value.ToString()));
            var newUsp = usp.ToDictionary(x => x.Key, x => ((Dictionary<string, object>)x.Value).ToDictionary(y => y.Key, y => y.Value == null ? "" : y.Value.ToString()));
            // Same conversion and encryption step as SaveChanges.
            EncryptionHelper.EncryptRtsPasswards(newCfg);

            IPALScenarioPresenter presenter = TypedSession.iPCPresenter.GetPalScenarioPresenter();            
            int selected_dataset = TypedSession.iPCPresenter.GetPALDataSetPresenter().SelectedDataSetId;
            int script_id = presenter.GetScriptId(datasetId, flowId);

            // Changes are applied to the script's default settings, not to any RTS already stored
            // on the flow.
            RunTimeSettings rts = GetRunTimeSettings(script_id);
            rts.SetRunTimeSettingsData(newCfg);
            rts.SetRunLogicData(newUsp);
            // Only the dataset currently selected in the session is written back; for any other
            // datasetId the edited settings are discarded.
            if (selected_dataset == datasetId)
                presenter.SetRTS(datasetId, flowId, rts.RTSData, rts.RunLogicData);
        }  
        private DesignLoadTest GetLoadTestObject(int testId)
        {
            // Throws if the session holds no presenter for testId.
            return TypedSession.DLTPresenters[testId].GetDesignLoadTest();
        }

        private IDesignGroupPresenter DesignGroupPresenter(int runID)
        {
            // Lazily fetched from the main presenter of the first runId seen by this instance.
            if (_presenter == null)
            {
                _presenter = PresenterManager.GetMainPresenter(runID).GetDesignGroupPresenter();
            }
            return _presenter;
        }

        private Group GetGroup(bool isRunTime, int scriptId, string groupName, int testId, int runId)
        {
            // At run time the group comes from the running test's design group by name alone;
            // scriptId and testId are not used.
            if (isRunTime)
            {
                return DesignGroupPresenter(runId).LoadGroup(groupName);
            }
            else
            {
                Group g = null;
                DesignLoadTest dlt = GetLoadTestObject(testId);
                // Needs both script id and name to match, since one script can appear under
                // several group names; the first match wins and null is returned when none
                // matches.
                foreach (Group group in dlt.GroupsData.Groups)
                {
                    if (group.Script.ID == scriptId && group.Name == groupName)
                    {
                        g = group;
                        break;
                    }
                }
                return g;
            }
        }

        private RunTimeSettings GetRunTimeSettings(int scriptId)
        {
            // Loads the script's defaults, since no group strings are passed in.
            return new RunTimeSettings(TypedSession.ExternalSessionID, scriptId);
        }

        private RunTimeSettings GetRunTimeSettings(Group group)
        {
            _logger.Entry("GetRunTimeSettings");
            string groupRunTimeSettings = group.RunTimeSettings;
            string groupRunLogic = group.RunLogic;
            // Writes the full settings and run-logic text to the debug log before they are parsed.
            _logger.Debug("groupRunTimeSettings=" + groupRunTimeSettings);
            _logger.Debug("groupRunLogic=" + groupRunLogic);
            RunTimeSettings rts = new RunTimeSettings(TypedSession.ExternalSessionID, group.Script.ID, groupRunTimeSettings, groupRunLogic);
            _logger.Exit("GetRunTimeSettings");
            return rts;
        }
    }
}
