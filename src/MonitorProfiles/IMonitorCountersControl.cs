/*
 * Contract: a LoadCountersData method plus a FinishedLoadingCounters event that listeners
 * subscribe to.
 */
using System;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles
{
    internal interface IMonitorCountersControl
    {
        void LoadCountersData();

        event EventHandler FinishedLoadingCounters;   
    }    
}
