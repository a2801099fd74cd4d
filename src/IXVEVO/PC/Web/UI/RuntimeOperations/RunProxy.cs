/*
 * Implements IRunProxy without keeping any state: every void command ignores its arguments and
 * returns at once, and every query builds its answer on the spot. Numeric and enum answers come
 * from DateTime.Now.Millisecond (0 to 999), and text answers are fixed strings, some with that
 * millisecond appended. Because each member reads the clock separately, two calls made in a row,
 * or two fields filled by one call, can disagree. No call order is required. Two extra public
 * methods outside the interface map enums and arrays in a predictable way.
 */
using System;
namespace IXVEVO.PC.Web.UI.RuntimeOperations
{
    internal class RunProxy : IRunProxy
    {
        #region IRunProxy Members

        /// <summary>
        /// Like every other void member here, this accepts any input, null included, records
        /// nothing and never throws.
        /// </summary>
        public void addGenerator(string generatorName, int isControllerMachine, int connect, int monitor, int overFW, int platform, string logonName, int nSSLEnabled)
        {
            return;
        }

        public void addGroup(string groupXml)
        {
            return;
        }

        public void addScheduler(string schedulerName, int scheduleMode)
        {
            return;
        }

        public void addScript(string autoScriptName, string manualScriptName, int tdScriptID)
        {
            return;
        }

        public void addVusers(string groupName, short vusersNum, string generatorName)
        {
            return;
        }

        public void allocateUsers(int usersCount)
        {
            return;
        }

        public void changeDuration(int seconds)
        {
            return;
        }

        public void connectGenerator(string generatorName)
        {
            return;
        }

        /// <summary>
        /// Reports true only on even milliseconds: at 436 it returns true, and at 437 it returns
        /// false.
        /// </summary>
        public bool didScenarioRun()
        {
            if (DateTime.Now.Millisecond % 2 != 0)
                return false;

            return true;
        }

        public void disconnectGenerator(string generatorName)
        {
            return;
        }

        public Object getAllHosts()
        {
            return new Object();
        }

        /// <summary>
        /// The count is the current millisecond, so it ignores any earlier allocateUsers call.
        /// </summary>
        public int getAllocatedUsersCount()
        {
            return DateTime.Now.Millisecond;
        }

        /// <summary>
        /// Parsing the integer's string gives a whole-number float from 0 to 999; for example, 250
        /// becomes 250f.
        /// </summary>
        public float getDuration()
        {
            return float.Parse(DateTime.Now.Millisecond.ToString());
        }

        /// <summary>
        /// The status text is always the same, and the int result is the current millisecond.
        /// </summary>
        public int getGeneratorLoadStatus(string generatorName, out string generatorLoadStatus)
        {
            generatorLoadStatus = "Running...";
            return DateTime.Now.Millisecond;
        }

        public int getGeneratorStatus(string generatorName, out string generatorDetails)
        {
            generatorDetails = "Details...";
            return DateTime.Now.Millisecond;
        }

        /// <summary>
        /// For example, at millisecond 42 this returns "getGroups_42", which is not XML.
        /// </summary>
        public string getGroups()
        {
            return "getGroups_" + DateTime.Now.Millisecond;
        }
        public string getRendezvousTable()
        {
            return "getRendezvousTable_" + DateTime.Now.Millisecond;
        }

        public int getRunID()
        {
            return DateTime.Now.Millisecond;
        }

        /// <summary>
        /// The start time is the current time, so it moves forward on every call.
        /// </summary>
        public DateTime getRunStartingAt()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// The millisecond modulo 3 gives an underlying value of 0, 1 or 2: 437 % 3 = 2.
        /// Enum.ToObject does not check that a member has that value.
        /// </summary>
        public RunStateType getRunState()
        {
            return (RunStateType)Enum.ToObject(typeof(RunStateType), DateTime.Now.Millisecond % 3);
        }

        /// <summary>
        /// All three outputs are plain strings boxed as Object, and groupName is not used.
        /// </summary>
        public void getRunTimeSettings(string groupName, out Object runtimeSettings, out Object runLogic, out Object cmdLine)
        {
            runtimeSettings = "Runtime Settings";
            runLogic = "Run Logic";
            cmdLine = "Command Line";
        }

        public string getSchedulerData(string schedulerName)
        {
            return "getSchedulerData_" + DateTime.Now.Millisecond;
        }

        public string getSchedulerState(string schedulerName)
        {
            return "getSchedulerState_" + DateTime.Now.Millisecond;
        }

        public int getSessionID()
        {
            return DateTime.Now.Millisecond;
        }

        public void getSessionName(out string domainName, out string sessionName)
        {
            domainName = "Test Domain";
            sessionName = "Test Session";
        }

        public Object getSessionProperties(Object propsList)
        {
            return "Session Properties";
        }

        /// <summary>
        /// Alternates between 0 and 1 with the parity of the millisecond, and setSlashTimeSlot has
        /// no effect on it.
        /// </summary>
        public int getSlashTimeSlot()
        {
            return DateTime.Now.Millisecond % 2;
        }

        /// <summary>
        /// Yields underlying values 0 through 17, so 437 gives 437 % 18 = 5, whether or not
        /// LoadTestStateType defines that many members.
        /// </summary>
        public LoadTestStateType getStatus()
        {
            return (LoadTestStateType)Enum.ToObject(typeof(LoadTestStateType), DateTime.Now.Millisecond % 18);
        }

        public int getStopFlags()
        {
            return DateTime.Now.Millisecond;
        }

        public void initLoadTest(int sessionID, int runID, int hostID)
        {
            return;
        }

        /// <summary>
        /// The result is the millisecond, not the vusersNum that was asked for.
        /// </summary>
        public int initVusersEx(string groupName, string generatorName, short vusersNum, int vuserState)
        {
            return DateTime.Now.Millisecond;
        }

        public int getVusersInState(GroupStatistics state)
        {
            return DateTime.Now.Millisecond;
        }

        public void operateVuser(string groupName, short vuserID, int action)
        {
            return;
        }

        public int operateVusersEx(string groupName, string generatorsNames, short vusersNum, int opType, string vuserStatuses)
        {
            return DateTime.Now.Millisecond;
        }

        public void pauseScheduler()
        {
            return;
        }

        /// <summary>
        /// The ref array is handed back untouched, and the same happens in setRendezvousState.
        /// </summary>
        public void releaseRendezvous(ref string[] rendezvousNameList)
        {
            return;
        }

        public void removeGenerator(string generatorName)
        {
            return;
        }

        public void removeGroup(string groupName)
        {
            return;
        }

        public void resumeScheduler()
        {
            return;
        }

        public int runVusersEx(string groupName, string generatorName, short vusersNum, int vuserState)
        {
            return DateTime.Now.Millisecond;
        }

        public void setLoadTest(string controllerName)
        {
            return;
        }

        public void setRendezvousPolicy(string xmlRendezvousPolicies)
        {
            return;
        }

        public void setRendezvousState(ref string[] rendezvousNameList, bool rendezvousStatus)
        {
            return;
        }

        public void setSchedulerData(string schedulerName, string schedulerDataXML)
        {
            return;
        }

        public void setRunTimeSettings(string groupName, string runtimeSettings, string runLogic, string cmdLine, int changeMode)
        {
            return;
        }

        public void setSlashTimeSlot(int slashTimeSlot)
        {
            return;
        }

        public void setStopFlags(int stopFlags)
        {
            return;
        }

        public void setTerminalSessionProperties(string generatorName, int terminalMode,
                                                 int numberOfTerminals, int maxVusersPerTerminal,
                                                 int useExsistingSessions, string userName,
                                                 string domainName, string password)
        {
            return;
        }

        public void startLoadTest(int startWithScheduler)
        {
            return;
        }

        public void startScheduler()
        {
            return;
        }

        public void stopScenario(bool stopNow)
        {
            return;
        }

        public void stopScheduler()
        {
            return;
        }

        public void stopSession(int flags)
        {
            return;
        }

        /// <summary>
        /// The remaining time comes from the clock's millisecond, so it rises and falls between
        /// calls instead of counting down.
        /// </summary>
        public int timeRemainingTillEndOfSession()
        {
            return DateTime.Now.Millisecond;
        }

        public Object getHostsStatus(HostsType HType)
        {
            return "Some Status";
        }

        public void addHostAsServerMonitor(string HostName)
        {
            return;
        }

        /// <summary>
        /// The ref arguments vusersInStates and propValues are left as they were passed, and the
        /// state is derived the same way as in getStatus.
        /// </summary>
        public LoadTestStateType getRunTimeProperties(string schedulerName, Object propsList, ref Object vusersInStates, ref Object propValues,out string schedulerStateXml)
        {
            schedulerStateXml = "Some state xml";
            return (LoadTestStateType)Enum.ToObject(typeof(LoadTestStateType), DateTime.Now.Millisecond % 18);
        }
        
        /// <summary>
        /// runId and sessionId are separate clock reads, so they can come from different
        /// milliseconds, and sessionId is only ever 0 or 1.
        /// </summary>
        public string getRunConstantDetailsToSession(out string sessionName, out int runId, out int sessionId, out DateTime runStartTime)
        {
            sessionName = "Some Session Name";
            runId = DateTime.Now.Millisecond;
            sessionId = DateTime.Now.Millisecond % 2;
            runStartTime = DateTime.Now;
            return "Some Run Constant Detailes";
        }

        /// <summary>
        /// There is nothing to release, so calling it any number of times has no effect.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion


        /// <summary>
        /// Steps the input's underlying value forward through the cycle 0 to 4: the out value is
        /// one step ahead and the result is two steps ahead.
        /// </summary>
        public type EnumTest(type type1, out type type2)
        {
            // For type1 with value 3, tmp becomes 4, so type2 is 4. For value 4, tmp wraps to 0.
            int tmp = ((int)type1 + 1)%5;
            type2 = (type)Enum.ToObject(typeof(type), tmp);
            // Continuing the example, (4 + 1) % 5 gives 0 as the return value.
            tmp = (tmp + 1)%5;
            return (type)Enum.ToObject(typeof(type), tmp);
        }

        /// <summary>
        /// Pairs each string with the int at the same index. The output always has the same length
        /// as strings, and null for either array throws on .Length.
        /// </summary>
        public string[] ArrayTest(string[] strings, int[] ints)
        {
            var strArr = new string[strings.Length];
            for (var i = 0; i < strings.Length; i++)
            {
                // Ints beyond the strings' length are ignored. For example, ["a","b","c"] with
                // [1,2] gives ["a1","b2","c0"].
                if (i < ints.Length)
                {
                    strArr[i] = strings[i] + ints[i];
                }
                else
                {
                    // Strings without a matching int get "0" appended, the same text an int of 0
                    // would produce.
                    strArr[i] = strings[i] + "0";
                }
            }

            return strArr;
        }
    }
}
