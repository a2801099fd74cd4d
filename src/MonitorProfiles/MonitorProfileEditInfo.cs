/*
 * Holds a monitor being edited along with the run, profile ID and profile name it belongs to, and
 * writes it back through that run's monitor profile manager.
 */
using System;
using System.Text.RegularExpressions;
using Telerik.Web.UI;
using IXVEVO.LT.Logger;
using IXVEVO.LT.Exception;
using IXVEVO.PC.LTEM.ProxyClient;
using IXVEVO.PC.LTOM.Model;
using IXVEVO.PC.MonitorProfileManager;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles
{
    public class MonitorProfileEditInfo
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(MonitorProfileEditInfo));

        /// <summary>
        /// The constructor is protected, so outside code gets instances through
        /// CreateEditMonitorCopy.
        /// </summary>
        protected MonitorProfileEditInfo()
        {
            
        }

        // monitor is cloned to avoid issue when editing read only monitoring profiles (read lonly monitors' IDs are different)
        public static MonitorProfileEditInfo CreateEditMonitorCopy(int runId,int profileId, string profileName, int monitorId)
        {
            try
            {
                var result = new MonitorProfileEditInfo() { RunID = runId, ProfileID = profileId, ProfileName = profileName };

                var monitor = new MonitorProfileManagerFactory().GetManager(runId).GetProfileMonitor(profileId, monitorId);

                // If no monitor is found, EditedMonitor stays null. Any exception is logged and
                // null is returned instead of an instance.
                if (monitor != null)
                {
                    result.EditedMonitor = monitor.Clone();
                }

                return result;
            }
            catch (Exception e)
            {
                _logger.Error("Fail to create edit Monitor item", e);
                return null;   
            }
        }

        public int RunID { get; set; }
        public int ProfileID { get; set; }
        public string ProfileName { get; set; }
        public Monitor EditedMonitor { get; set; }



        public static string MonitorNameToTechName(string monitorName)
        {
            // Collapses each run of whitespace, tabs and line breaks included, into one space,
            // without trimming the ends: "a \t\n b" becomes "a b".
            return Regex.Replace(monitorName, @"\s+", " ");
        }
        
        /// <summary>
        /// Save errors are logged and rethrown so the caller knows the save failed.
        /// </summary>
        public void SaveEditMonitor()
        {
            try
            {
                IMonitorProfileManager _monitorProfileManager = new MonitorProfileManagerFactory().GetManager(RunID);
                // The monitor's own ID selects which monitor in the profile is replaced.
                _monitorProfileManager.UpdateMonitorInProfileEx(ProfileID, EditedMonitor.ID, EditedMonitor);
            }
            catch (Exception e)
            {
                _logger.Error("Fail to save Monitor", e);
                throw;
            }
        }

        public string AvailableMeasurements { get; set; }
    }
}
