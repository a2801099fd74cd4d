/*
 * Declares the operations a run proxy offers for driving a load test (generators, groups, Vusers,
 * scheduler, rendezvous, run-time settings, and session and run status), plus the enums those
 * calls take and return. Several members pass or return object where a trailing comment names the
 * real type (IDataTable, ITgRTSet, ITgRunLogic), so callers must cast. The interface declares its
 * own Dispose instead of extending IDisposable, so a using statement cannot take an
 * IRunProxy-typed variable directly.
 */
using System;
using IXVEVO.PC.LTEM.Services;


namespace IXVEVO.PC.Web.UI.RuntimeOperations
{
    /// <summary>
    /// Internal, so only this assembly, or friend assemblies it names, can see or implement it.
    /// </summary>
    internal interface IRunProxy
    {
        /// <summary>
        /// Takes one value of the type enum in and hands another back through the out parameter,
        /// alongside the return value.
        /// </summary>
        type EnumTest(type type1, out type type2);

        string[] ArrayTest(string[] strings, int[] ints);

        /// <summary>
        /// Flag-like arguments such as isControllerMachine, connect, monitor, overFW and
        /// nSSLEnabled are typed int, not bool; this contract does not fix which values are
        /// accepted.
        /// </summary>
        void addGenerator(string generatorName, int isControllerMachine, int connect, int monitor, int overFW,
                          int platform, string logonName, int nSSLEnabled);

        void addGroup(string groupXml);

        void addScheduler(string schedulerName, int scheduleMode);

        void addScript(string autoScriptName, string manualScriptName, int tdScriptID);

        /// <summary>
        /// vusersNum is a short, so one call can request at most 32,767 Vusers; the same cap
        /// applies to initVusersEx, runVusersEx and operateVusersEx.
        /// </summary>
        void addVusers(string groupName, short vusersNum, string generatorName);

        void allocateUsers(int usersCount);

        void changeDuration(int seconds);

        void connectGenerator(string generatorName);

        bool didScenarioRun();

        void disconnectGenerator(string generatorName);

        object getAllHosts();                                   // IDataTable

        int getAllocatedUsersCount();

        float getDuration();

        /// <summary>
        /// Yields two results from one call: an int status as the return value and a text
        /// description through the out parameter; getGeneratorStatus follows the same pattern.
        /// </summary>
        int getGeneratorLoadStatus(string generatorName, out string generatorLoadStatus);

        int getGeneratorStatus(string generatorName, out string generatorDetails);

        string getGroups();

        string getRendezvousTable();

        int getRunID();

        DateTime getRunStartingAt();

        /// <summary>
        /// oNoDataAvailable covers several cases at once, as its comment lists, so it cannot by
        /// itself tell a finished run from one that never started.
        /// </summary>
        RunStateType getRunState();

        /// <summary>
        /// Every output is typed object; cast each one to the type its trailing comment names.
        /// setRunTimeSettings takes the same three parts back as strings.
        /// </summary>
        void getRunTimeSettings(string groupName,
                                out object runtimeSettings,         // ITgRTSet containing the file names for the group.
                                out object runLogic,                // ITgRunLogic for the group.
                                out object cmdLine);                // string, command line for the group.

        string getSchedulerData(string schedulerName);

        string getSchedulerState(string schedulerName);

        int getSessionID();

        void getSessionName(out string domainName,
                            out string sessionName);

        object getSessionProperties(object propsList);

        int getSlashTimeSlot();

        LoadTestStateType getStatus();

        int getStopFlags();

        void initLoadTest(int sessionID, int runID, int hostID);

        int initVusersEx(string groupName, string generatorName, short vusersNum, int vuserState);

        /// <summary>
        /// Passing GROUP_STATISTICS_ALL (0) asks about every Vuser in the group rather than a
        /// single state.
        /// </summary>
        int getVusersInState(GroupStatistics state);

        /// <summary>
        /// vuserID is a short, so IDs above 32,767 cannot be addressed through this call.
        /// </summary>
        void operateVuser(string groupName, short vuserID, int action);

        int operateVusersEx(string groupName, string generatorsNames, short vusersNum, int opType, string vuserStatuses);

        void pauseScheduler();

        /// <summary>
        /// The list is passed by ref, so the implementation may replace the array; read the
        /// caller's variable again after the call. setRendezvousState passes its list the same way.
        /// </summary>
        void releaseRendezvous(ref string[] rendezvousNameList);

        void removeGenerator(string generatorName);

        void removeGroup(string groupName);

        void resumeScheduler();

        int runVusersEx(string groupName, string generatorName, short vusersNum, int vuserState);

        void setLoadTest(string controllerName);

        void setRendezvousPolicy(string xmlRendezvousPolicies);

        void setRendezvousState(ref string[] rendezvousNameList, bool rendezvousStatus);

        void setSchedulerData(string schedulerName, string schedulerDataXML);

        void setRunTimeSettings(string groupName,
                                    string runtimeSettings,         // ITgRTSet
                                    string runLogic,                // ITgRunLogic, XML string representation of this object
                                    string cmdLine,                 // string
                                    int changeMode);                // No enum has been defined for this at COM level yet.

        void setSlashTimeSlot(int slashTimeSlot);

        void setStopFlags(int stopFlags);

        /// <summary>
        /// Boolean-like settings such as useExsistingSessions are ints here, and the name keeps the
        /// spelling the implementation must match.
        /// </summary>
        void setTerminalSessionProperties(string generatorName,
                                              int terminalMode,
                                              int numberOfTerminals,
                                              int maxVusersPerTerminal,
                                              int useExsistingSessions,
                                              string userName,
                                              string domainName,
                                              string password);

        void startLoadTest(int startWithScheduler);

        void startScheduler();

        void stopScenario(bool stopNow);

        void stopScheduler();

        void stopSession(int flags);

        int timeRemainingTillEndOfSession();

        /// <summary>
        /// HostsType chooses which host set to report: controller (0) or resource monitors (1).
        /// </summary>
        object getHostsStatus(HostsType HType);

        void addHostAsServerMonitor(string HostName);

        /// <summary>
        /// Combines several queries in one call: it returns the session state, updates
        /// vusersInStates and propValues in place through ref, and fills schedulerStateXml through
        /// out.
        /// </summary>
        LoadTestStateType getRunTimeProperties(string schedulerName, object propsList,
                                               ref object vusersInStates, ref object propValues, out string schedulerStateXml);

        /// <summary>
        /// Returns a string and also fills the session name, run ID, session ID and run start time
        /// through out parameters, so one call covers getSessionName, getRunID, getSessionID and
        /// getRunStartingAt.
        /// </summary>
        string getRunConstantDetailsToSession(out string sessionName, out int runId, out int sessionId,
                                              out DateTime runStartTime);

        /// <summary>
        /// A plain interface member rather than IDisposable.Dispose, so callers must invoke it
        /// explicitly, for example in a finally block.
        /// </summary>
        void Dispose();
    }

    /// <summary>
    /// Values run from 0 to 12 without gaps; 0 is an aggregate over the whole group, while each of
    /// 1 to 12 is one Vuser state.
    /// </summary>
    public enum GroupStatistics
    {
        GROUP_STATISTICS_ALL                   = 0,         //  ALL Vusers in the group.
        GROUP_STATISTICS_DOWN                  = 1,         //  NOT RUNNING   (nothing going on).
        GROUP_STATISTICS_PENDING               = 2,         //  belong to an uninitialized (down) Generator.
        GROUP_STATISTICS_LOADING               = 3,         //  Vusers being initialized(duration of the "Init").
        GROUP_STATISTICS_READY                 = 4,         //  "Ready" (state After the "Init" and Before "End Iteration").
        GROUP_STATISTICS_RUNNING               = 5,         //  In execution ("Running").
        GROUP_STATISTICS_RENDEZ                = 6,         //  In "Rendezvous".
        GROUP_STATISTICS_PASSED                = 7,         //  Vusers returned their scripts with success returned enh(STP_OK).
        GROUP_STATISTICS_FAILED                = 8,         //  Vusers returned their scripts with failure returned enh(STP_FAIL).
        GROUP_STATISTICS_ERROR                 = 9,         //  Vusers returned with errors.
        GROUP_STATISTICS_EXITING               = 10,        //  Stopping CURRENT ITERATION, then exit (because the group receives an important command(Stop/Reset/etc.)
        GROUP_STATISTICS_STOPPED               = 11,        //  Vusers finished scenario's script, and wait exiting until the scenario would be finished
        GROUP_STATISTICS_GRADUAL_EXITING       = 12,        //  Stopping - gracefully - , Stopping after each ITERATION FINISHED, then exit (because the group
                                                            //  receives a command like Stop Gracefully.
    } 
    
    /// <summary>
    /// Values run from 0 to 17 without gaps, and default(LoadTestStateType) is oSessionNoData.
    /// </summary>
    public enum LoadTestStateType
    {
        oSessionNoData                             = 0,
        oSessionReady                              = 1,
        oSessionCollatingResults                   = 2,
        oSessionRunning                            = 3,
        oSessionFinishedResNotAprv                 = 4,
        oSessionFatalError                         = 5,
        oSessionFinishedResAprv                    = 6,
        oSessionTryingToStop                       = 7,
        oSessionCreatingAnalysisData               = 8,
        oSessionBeforeCollating                    = 9,
        oSessionBeforeAnalysisData                 = 10,
        oSessionCollatingResFail                   = 11,
        oSessionAnalysisDataFail                   = 12,
        oSessionDelTempRes                         = 13,
        oSessionTempResDeleted                     = 14,
        oSessionFailDelTempRes                     = 15,
        oSessionDeleted                            = 16,
        oSessionResultsDeleted                     = 17,
    }                                                                                

    public enum HostsType {
        oHostController           = 0, 
        oResourceMonitor          = 1, 
    }

    /// <summary>
    /// default(RunStateType) is oRunning (0), so a field that was never assigned reads as a running
    /// run rather than as no data.
    /// </summary>
    public enum RunStateType {
        oRunning                     = 0,
        oNoDataAvailable             = 1,     //Run doesn't exist, or hasn't been started yet, or has finished.
        oRunFailed                   = 2,
    }                              
    /// <summary>
    /// Lowercase and shared as both the parameter and result type of EnumTest; values 0 to 4 equal
    /// their numeric suffixes.
    /// </summary>
    public  enum  type {
        type0                 = 0,
        type1                 = 1,
        type2                 = 2,
        type3                 = 3,
        type4                 = 4,
    }
}
