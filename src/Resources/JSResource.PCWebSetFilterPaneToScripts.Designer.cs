namespace Resources {
    internal partial class JSResource {
        
        internal static string PCWeb_SetFilterPane_No_Filter {
            get {
                return ResourceManager.GetString("PCWeb_SetFilterPane_No_Filter", resourceCulture);
            }
        }
        
        internal static string PCWeb_SetFilterPane_Today {
            get {
                return ResourceManager.GetString("PCWeb_SetFilterPane_Today", resourceCulture);
            }
        }
        
        internal static string PCWeb_SetFilterPane_Tomorrow {
            get {
                return ResourceManager.GetString("PCWeb_SetFilterPane_Tomorrow", resourceCulture);
            }
        }
        
        internal static string PCWeb_SetFilterPane_True {
            get {
                return ResourceManager.GetString("PCWeb_SetFilterPane_True", resourceCulture);
            }
        }
        
        internal static string PCWeb_StartRun_Duration_Click_CalcAvailavlity {
            get {
                return ResourceManager.GetString("PCWeb_StartRun_Duration_Click_CalcAvailavlity", resourceCulture);
            }
        }
        
        internal static string PCWeb_StartRun_Duration_is_invalid {
            get {
                return ResourceManager.GetString("PCWeb_StartRun_Duration_is_invalid", resourceCulture);
            }
        }
        
        internal static string PCWeb_StartRun_Validity_Unknown {
            get {
                return ResourceManager.GetString("PCWeb_StartRun_Validity_Unknown", resourceCulture);
            }
        }
        
        internal static string PCWeb_Tabs_ClosePerformanceTestTab {
            get {
                return ResourceManager.GetString("PCWeb_Tabs_ClosePerformanceTestTab", resourceCulture);
            }
        }
        
        internal static string PCWeb_Tabs_ConfirmSave {
            get {
                return ResourceManager.GetString("PCWeb_Tabs_ConfirmSave", resourceCulture);
            }
        }
        
        internal static string PCWeb_Tabs_NavigateAway {
            get {
                return ResourceManager.GetString("PCWeb_Tabs_NavigateAway", resourceCulture);
            }
        }
        
        internal static string PCWeb_Tags_Ajax_TruClient {
            get {
                return ResourceManager.GetString("PCWeb_Tags_Ajax_TruClient", resourceCulture);
            }
        }
        
        internal static string PCWeb_Tags_Analysis {
            get {
                return ResourceManager.GetString("PCWeb_Tags_Analysis", resourceCulture);
            }
        }
        
        internal static string PCWeb_Tags_HP_Performance_Center {
            get {
                return ResourceManager.GetString("PCWeb_Tags_HP_Performance_Center", resourceCulture);
            }
        }
        
        internal static string PCWeb_Tags_LoadRunner {
            get {
                return ResourceManager.GetString("PCWeb_Tags_LoadRunner", resourceCulture);
            }
        }
        
        internal static string PCWeb_Tags_Performance {
            get {
                return ResourceManager.GetString("PCWeb_Tags_Performance", resourceCulture);
            }
        }
        
        internal static string PCWeb_Tags_Performance_Center {
            get {
                return ResourceManager.GetString("PCWeb_Tags_Performance_Center", resourceCulture);
            }
        }
        
        internal static string PCWeb_Tags_Performance_Center_Test {
            get {
                return ResourceManager.GetString("PCWeb_Tags_Performance_Center_Test", resourceCulture);
            }
        }
        
        internal static string PCWeb_Tags_Test_Design {
            get {
                return ResourceManager.GetString("PCWeb_Tags_Test_Design", resourceCulture);
            }
        }
        
        internal static string PCWeb_Tags_Test_Execution {
            get {
                return ResourceManager.GetString("PCWeb_Tags_Test_Execution", resourceCulture);
            }
        }
        
        internal static string PCWeb_Tags_Troubleshooting {
            get {
                return ResourceManager.GetString("PCWeb_Tags_Troubleshooting", resourceCulture);
            }
        }
        
        internal static string PCWeb_Tags_VuGen {
            get {
                return ResourceManager.GetString("PCWeb_Tags_VuGen", resourceCulture);
            }
        }
        
        internal static string PCWeb_Tags_Web {
            get {
                return ResourceManager.GetString("PCWeb_Tags_Web", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestList_ConfirmCreateTestSet {
            get {
                return ResourceManager.GetString("PCWeb_TestList_ConfirmCreateTestSet", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestList_ConfirmCreateTestSetTitle {
            get {
                return ResourceManager.GetString("PCWeb_TestList_ConfirmCreateTestSetTitle", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestList_RemoveTestConfirm {
            get {
                return ResourceManager.GetString("PCWeb_TestList_RemoveTestConfirm", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestList_SelectTest {
            get {
                return ResourceManager.GetString("PCWeb_TestList_SelectTest", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestList_WarnNoTestSets {
            get {
                return ResourceManager.GetString("PCWeb_TestList_WarnNoTestSets", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestPlanTree_AlertCantCopyFolderToItself {
            get {
                return ResourceManager.GetString("PCWeb_TestPlanTree_AlertCantCopyFolderToItself", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestPlanTree_AlertOnDeleteTestFolderWithCheckoutTests {
            get {
                return ResourceManager.GetString("PCWeb_TestPlanTree_AlertOnDeleteTestFolderWithCheckoutTests", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestPlanTree_AreYouSureYouWantToMove {
            get {
                return ResourceManager.GetString("PCWeb_TestPlanTree_AreYouSureYouWantToMove", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestPlanTree_DuplicateResourceEntity {
            get {
                return ResourceManager.GetString("PCWeb_TestPlanTree_DuplicateResourceEntity", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestPlanTree_FailedToDelete {
            get {
                return ResourceManager.GetString("PCWeb_TestPlanTree_FailedToDelete", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestPlanTree_ScriptIsInUseOnDelete {
            get {
                return ResourceManager.GetString("PCWeb_TestPlanTree_ScriptIsInUseOnDelete", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestPlanTree_TestInInitState {
            get {
                return ResourceManager.GetString("PCWeb_TestPlanTree_TestInInitState", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestPlanTree_WarnOnDeleteScript {
            get {
                return ResourceManager.GetString("PCWeb_TestPlanTree_WarnOnDeleteScript", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestPlanTree_WarnOnDeleteTest {
            get {
                return ResourceManager.GetString("PCWeb_TestPlanTree_WarnOnDeleteTest", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestPlanTree_WarnOnDeleteTestFolderOnly {
            get {
                return ResourceManager.GetString("PCWeb_TestPlanTree_WarnOnDeleteTestFolderOnly", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestPlan_ConfirmAssign {
            get {
                return ResourceManager.GetString("PCWeb_TestPlan_ConfirmAssign", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestPlan_ConfirmAssignTitle {
            get {
                return ResourceManager.GetString("PCWeb_TestPlan_ConfirmAssignTitle", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestPlan_WarnBeforeDelete {
            get {
                return ResourceManager.GetString("PCWeb_TestPlan_WarnBeforeDelete", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestResources_FailedToDelete {
            get {
                return ResourceManager.GetString("PCWeb_TestResources_FailedToDelete", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestResources_WarnOnDelete {
            get {
                return ResourceManager.GetString("PCWeb_TestResources_WarnOnDelete", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestResources_WarnOnDeleteFolder {
            get {
                return ResourceManager.GetString("PCWeb_TestResources_WarnOnDeleteFolder", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestSetTree_FailedToDelete {
            get {
                return ResourceManager.GetString("PCWeb_TestSetTree_FailedToDelete", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestSetTree_WarnOnDeleteTestSetFolderOnly {
            get {
                return ResourceManager.GetString("PCWeb_TestSetTree_WarnOnDeleteTestSetFolderOnly", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestSetTree_WarnOnDeleteTestSetWithNoTestInstances {
            get {
                return ResourceManager.GetString("PCWeb_TestSetTree_WarnOnDeleteTestSetWithNoTestInstances", resourceCulture);
            }
        }
        
        internal static string PCWeb_TestSetTree_WarnOnDeleteTestSetWithTestInstances {
            get {
                return ResourceManager.GetString("PCWeb_TestSetTree_WarnOnDeleteTestSetWithTestInstances", resourceCulture);
            }
        }
        
        internal static string PCWeb_TimeSlotView_AbortConfirm {
            get {
                return ResourceManager.GetString("PCWeb_TimeSlotView_AbortConfirm", resourceCulture);
            }
        }
        
        internal static string PCWeb_TimeSlotView_Automatically {
            get {
                return ResourceManager.GetString("PCWeb_TimeSlotView_Automatically", resourceCulture);
            }
        }
        
        internal static string PCWeb_TimeSlotView_DeleteConfirm {
            get {
                return ResourceManager.GetString("PCWeb_TimeSlotView_DeleteConfirm", resourceCulture);
            }
        }
        
        internal static string PCWeb_TimeSlotView_DeleteRecurrentConfirm {
            get {
                return ResourceManager.GetString("PCWeb_TimeSlotView_DeleteRecurrentConfirm", resourceCulture);
            }
        }
        
        internal static string PCWeb_TimeSlotView_Manually {
            get {
                return ResourceManager.GetString("PCWeb_TimeSlotView_Manually", resourceCulture);
            }
        }
        
        internal static string PCWeb_TimeSlotView_RunStateNotStarted {
            get {
                return ResourceManager.GetString("PCWeb_TimeSlotView_RunStateNotStarted", resourceCulture);
            }
        }
        
        internal static string PCWeb_TimeSlotView_SelectTimeslot {
            get {
                return ResourceManager.GetString("PCWeb_TimeSlotView_SelectTimeslot", resourceCulture);
            }
        }
        
        internal static string PCWeb_TopologiesTree_FailedToDelete {
            get {
                return ResourceManager.GetString("PCWeb_TopologiesTree_FailedToDelete", resourceCulture);
            }
        }
        
        internal static string PCWeb_TopologiesTree_TopologyIsInUseOnDelete {
            get {
                return ResourceManager.GetString("PCWeb_TopologiesTree_TopologyIsInUseOnDelete", resourceCulture);
            }
        }
        
        internal static string PCWeb_TopologiesTree_WarnOnDeleteTopology {
            get {
                return ResourceManager.GetString("PCWeb_TopologiesTree_WarnOnDeleteTopology", resourceCulture);
            }
        }
        
        internal static string PCWeb_TopologiesTree_WarnOnDeleteTopologyFolder {
            get {
                return ResourceManager.GetString("PCWeb_TopologiesTree_WarnOnDeleteTopologyFolder", resourceCulture);
            }
        }
        
        internal static string PCWeb_TrendReportList_DeleteTrendReportConfirm {
            get {
                return ResourceManager.GetString("PCWeb_TrendReportList_DeleteTrendReportConfirm", resourceCulture);
            }
        }
        
        internal static string PCWeb_TrendReportList_SelectTrendReport {
            get {
                return ResourceManager.GetString("PCWeb_TrendReportList_SelectTrendReport", resourceCulture);
            }
        }
        
        internal static string PCWeb_Wall_DeleteComment {
            get {
                return ResourceManager.GetString("PCWeb_Wall_DeleteComment", resourceCulture);
            }
        }
        
        internal static string PendingAlmChecks {
            get {
                return ResourceManager.GetString("PendingAlmChecks", resourceCulture);
            }
        }
        
        internal static string PendingCloudProviderChecks {
            get {
                return ResourceManager.GetString("PendingCloudProviderChecks", resourceCulture);
            }
        }
        
        internal static string PendingTerminationRequest {
            get {
                return ResourceManager.GetString("PendingTerminationRequest", resourceCulture);
            }
        }
        
        internal static string PerformanceApplication {
            get {
                return ResourceManager.GetString("PerformanceApplication", resourceCulture);
            }
        }
        
        internal static string performanceCenter {
            get {
                return ResourceManager.GetString("performanceCenter", resourceCulture);
            }
        }
        
        internal static string performanceCenterCommunityForum {
            get {
                return ResourceManager.GetString("performanceCenterCommunityForum", resourceCulture);
            }
        }
        
        internal static string performanceCenterWebsite {
            get {
                return ResourceManager.GetString("performanceCenterWebsite", resourceCulture);
            }
        }
        
        internal static string performanceTest {
            get {
                return ResourceManager.GetString("performanceTest", resourceCulture);
            }
        }
        
        internal static string PerformanceTrending {
            get {
                return ResourceManager.GetString("PerformanceTrending", resourceCulture);
            }
        }
        
        internal static string personalizedViews {
            get {
                return ResourceManager.GetString("personalizedViews", resourceCulture);
            }
        }
        
        internal static string PostRunAction {
            get {
                return ResourceManager.GetString("PostRunAction", resourceCulture);
            }
        }
        
        internal static string PreperingLoadingMessage {
            get {
                return ResourceManager.GetString("PreperingLoadingMessage", resourceCulture);
            }
        }
        
        internal static string Preview {
            get {
                return ResourceManager.GetString("Preview", resourceCulture);
            }
        }
        
        internal static string PrioModified {
            get {
                return ResourceManager.GetString("PrioModified", resourceCulture);
            }
        }
        
        internal static string Priority {
            get {
                return ResourceManager.GetString("Priority", resourceCulture);
            }
        }
        
        internal static string PriorityModified {
            get {
                return ResourceManager.GetString("PriorityModified", resourceCulture);
            }
        }
        
        internal static string PrivateHost {
            get {
                return ResourceManager.GetString("PrivateHost", resourceCulture);
            }
        }
        
        internal static string processing {
            get {
                return ResourceManager.GetString("processing", resourceCulture);
            }
        }
        
        internal static string productFeatureMovies {
            get {
                return ResourceManager.GetString("productFeatureMovies", resourceCulture);
            }
        }
        
        internal static string Project {
            get {
                return ResourceManager.GetString("Project", resourceCulture);
            }
        }
        
        internal static string ProjectHosts_HostNotIdle {
            get {
                return ResourceManager.GetString("ProjectHosts_HostNotIdle", resourceCulture);
            }
        }
        
        internal static string ProjectHosts_NotSupportedOnCloadHost {
            get {
                return ResourceManager.GetString("ProjectHosts_NotSupportedOnCloadHost", resourceCulture);
            }
        }
        
        internal static string ProjectHosts_OpenProvisioningReport {
            get {
                return ResourceManager.GetString("ProjectHosts_OpenProvisioningReport", resourceCulture);
            }
        }
        
        internal static string ProjectHosts_ProvReportToolTipNotPrivate {
            get {
                return ResourceManager.GetString("ProjectHosts_ProvReportToolTipNotPrivate", resourceCulture);
            }
        }
        
        internal static string ProjectHosts_RemoveCloudHostTooltip {
            get {
                return ResourceManager.GetString("ProjectHosts_RemoveCloudHostTooltip", resourceCulture);
            }
        }
        
        internal static string ProjectHosts_RemoveLabHostTooltip {
            get {
                return ResourceManager.GetString("ProjectHosts_RemoveLabHostTooltip", resourceCulture);
            }
        }
        
        internal static string projectLimits {
            get {
                return ResourceManager.GetString("projectLimits", resourceCulture);
            }
        }
        
        internal static string ProjectName {
            get {
                return ResourceManager.GetString("ProjectName", resourceCulture);
            }
        }
        
        internal static string Properties {
            get {
                return ResourceManager.GetString("Properties", resourceCulture);
            }
        }
        
        internal static string ProvisionFailed {
            get {
                return ResourceManager.GetString("ProvisionFailed", resourceCulture);
            }
        }
        
        internal static string ProvisionFailedOnAlmChecks {
            get {
                return ResourceManager.GetString("ProvisionFailedOnAlmChecks", resourceCulture);
            }
        }
        
        internal static string ProvisionFailedOnAttachingIp {
            get {
                return ResourceManager.GetString("ProvisionFailedOnAttachingIp", resourceCulture);
            }
        }
        
        internal static string ProvisionFailedOnCloudProviderChecks {
            get {
                return ResourceManager.GetString("ProvisionFailedOnCloudProviderChecks", resourceCulture);
            }
        }
        
        internal static string ProvisionFailedOnTimeout {
            get {
                return ResourceManager.GetString("ProvisionFailedOnTimeout", resourceCulture);
            }
        }
        
        internal static string Provisioning {
            get {
                return ResourceManager.GetString("Provisioning", resourceCulture);
            }
        }
        
        internal static string PublicHost {
            get {
                return ResourceManager.GetString("PublicHost", resourceCulture);
            }
        }
        
        internal static string PublicIP {
            get {
                return ResourceManager.GetString("PublicIP", resourceCulture);
            }
        }
        
        internal static string PublishState {
            get {
                return ResourceManager.GetString("PublishState", resourceCulture);
            }
        }
        
        internal static string Purpose {
            get {
                return ResourceManager.GetString("Purpose", resourceCulture);
            }
        }
        
        internal static string QuickMeasurementsMapping_Width {
            get {
                return ResourceManager.GetString("QuickMeasurementsMapping_Width", resourceCulture);
            }
        }
        
        internal static string RadWindow_Cancel {
            get {
                return ResourceManager.GetString("RadWindow_Cancel", resourceCulture);
            }
        }
        
        internal static string RadWindow_Close {
            get {
                return ResourceManager.GetString("RadWindow_Close", resourceCulture);
            }
        }
        
        internal static string RadWindow_Maximize {
            get {
                return ResourceManager.GetString("RadWindow_Maximize", resourceCulture);
            }
        }
        
        internal static string RadWindow_Minimize {
            get {
                return ResourceManager.GetString("RadWindow_Minimize", resourceCulture);
            }
        }
        
        internal static string RadWindow_OK {
            get {
                return ResourceManager.GetString("RadWindow_OK", resourceCulture);
            }
        }
        
        internal static string RadWindow_Restore {
            get {
                return ResourceManager.GetString("RadWindow_Restore", resourceCulture);
            }
        }
        
        internal static string Rad_Window_Cancel {
            get {
                return ResourceManager.GetString("Rad_Window_Cancel", resourceCulture);
            }
        }
        
        internal static string Rad_Window_Close {
            get {
                return ResourceManager.GetString("Rad_Window_Close", resourceCulture);
            }
        }
        
        internal static string Rad_Window_Maximize {
            get {
                return ResourceManager.GetString("Rad_Window_Maximize", resourceCulture);
            }
        }
        
        internal static string Rad_Window_Minimize {
            get {
                return ResourceManager.GetString("Rad_Window_Minimize", resourceCulture);
            }
        }
        
        internal static string Rad_Window_OK {
            get {
                return ResourceManager.GetString("Rad_Window_OK", resourceCulture);
            }
        }
        
        internal static string Rad_Window_PinOff {
            get {
                return ResourceManager.GetString("Rad_Window_PinOff", resourceCulture);
            }
        }
        
        internal static string Rad_Window_PinOn {
            get {
                return ResourceManager.GetString("Rad_Window_PinOn", resourceCulture);
            }
        }
        
        internal static string Rad_Window_Reload {
            get {
                return ResourceManager.GetString("Rad_Window_Reload", resourceCulture);
            }
        }
        
        internal static string Rad_Window_Restore {
            get {
                return ResourceManager.GetString("Rad_Window_Restore", resourceCulture);
            }
        }
        
        internal static string ReadMore {
            get {
                return ResourceManager.GetString("ReadMore", resourceCulture);
            }
        }
        
        internal static string ReadyForUse {
            get {
                return ResourceManager.GetString("ReadyForUse", resourceCulture);
            }
        }
        
        internal static string Rebooting {
            get {
                return ResourceManager.GetString("Rebooting", resourceCulture);
            }
        }
        
        internal static string RecalculateSLA {
            get {
                return ResourceManager.GetString("RecalculateSLA", resourceCulture);
            }
        }
        
        internal static string Refresh {
            get {
                return ResourceManager.GetString("Refresh", resourceCulture);
            }
        }
        
        internal static string remaining {
            get {
                return ResourceManager.GetString("remaining", resourceCulture);
            }
        }
        
        internal static string Remove {
            get {
                return ResourceManager.GetString("Remove", resourceCulture);
            }
        }
        
        internal static string RemoveGroupFromLg {
            get {
                return ResourceManager.GetString("RemoveGroupFromLg", resourceCulture);
            }
        }
        
        internal static string RenameRun {
            get {
                return ResourceManager.GetString("RenameRun", resourceCulture);
            }
        }
        
        internal static string RenameTrendReport_tooltip {
            get {
                return ResourceManager.GetString("RenameTrendReport_tooltip", resourceCulture);
            }
        }
        
        internal static string ReportingEx_PopupMenus_wrongNumberOfparams {
            get {
                return ResourceManager.GetString("ReportingEx_PopupMenus_wrongNumberOfparams", resourceCulture);
            }
        }
        
        internal static string ReportingEx_ReportPageEx_PageOutOfRange {
            get {
                return ResourceManager.GetString("ReportingEx_ReportPageEx_PageOutOfRange", resourceCulture);
            }
        }
        
        internal static string ReportingEx_ReportPageEx_ReportNotDefined {
            get {
                return ResourceManager.GetString("ReportingEx_ReportPageEx_ReportNotDefined", resourceCulture);
            }
        }
        
        internal static string Reportname {
            get {
                return ResourceManager.GetString("Reportname", resourceCulture);
            }
        }
        
        internal static string reports {
            get {
                return ResourceManager.GetString("reports", resourceCulture);
            }
        }
        
        internal static string resources {
            get {
                return ResourceManager.GetString("resources", resourceCulture);
            }
        }
        
        internal static string Responsible {
            get {
                return ResourceManager.GetString("Responsible", resourceCulture);
            }
        }
        
        internal static string Result {
            get {
                return ResourceManager.GetString("Result", resourceCulture);
            }
        }
        
        internal static string Results {
            get {
                return ResourceManager.GetString("Results", resourceCulture);
            }
        }
        
        internal static string Retry {
            get {
                return ResourceManager.GetString("Retry", resourceCulture);
            }
        }
        
        internal static string Run {
            get {
                return ResourceManager.GetString("Run", resourceCulture);
            }
        }
        
        internal static string RunAlreadyAdded {
            get {
                return ResourceManager.GetString("RunAlreadyAdded", resourceCulture);
            }
        }
        
        internal static string runAnalysis {
            get {
                return ResourceManager.GetString("runAnalysis", resourceCulture);
            }
        }
        
        internal static string RunDataNotFound {
            get {
                return ResourceManager.GetString("RunDataNotFound", resourceCulture);
            }
        }
        
        internal static string RunID {
            get {
                return ResourceManager.GetString("RunID", resourceCulture);
            }
        }
        
        internal static string RunName {
            get {
                return ResourceManager.GetString("RunName", resourceCulture);
            }
        }
        
        internal static string Running {
            get {
                return ResourceManager.GetString("Running", resourceCulture);
            }
        }
        
        internal static string runs {
            get {
                return ResourceManager.GetString("runs", resourceCulture);
            }
        }
        
        internal static string RunStartSubAction_0 {
            get {
                return ResourceManager.GetString("RunStartSubAction_0", resourceCulture);
            }
        }
        
        internal static string RunStartSubAction_1 {
            get {
                return ResourceManager.GetString("RunStartSubAction_1", resourceCulture);
            }
        }
        
        internal static string RunStartSubAction_10 {
            get {
                return ResourceManager.GetString("RunStartSubAction_10", resourceCulture);
            }
        }
        
        internal static string RunStartSubAction_11 {
            get {
                return ResourceManager.GetString("RunStartSubAction_11", resourceCulture);
            }
        }
        
        internal static string RunStartSubAction_12 {
            get {
                return ResourceManager.GetString("RunStartSubAction_12", resourceCulture);
            }
        }
        
        internal static string RunStartSubAction_13 {
            get {
                return ResourceManager.GetString("RunStartSubAction_13", resourceCulture);
            }
        }
        
        internal static string RunStartSubAction_14 {
            get {
                return ResourceManager.GetString("RunStartSubAction_14", resourceCulture);
            }
        }
        
        internal static string RunStartSubAction_15 {
            get {
                return ResourceManager.GetString("RunStartSubAction_15", resourceCulture);
            }
        }
        
        internal static string RunStartSubAction_16 {
            get {
                return ResourceManager.GetString("RunStartSubAction_16", resourceCulture);
            }
        }
        
        internal static string RunStartSubAction_17 {
            get {
                return ResourceManager.GetString("RunStartSubAction_17", resourceCulture);
            }
        }
        
        internal static string RunStartSubAction_2 {
            get {
                return ResourceManager.GetString("RunStartSubAction_2", resourceCulture);
            }
        }
        
        internal static string RunStartSubAction_3 {
            get {
                return ResourceManager.GetString("RunStartSubAction_3", resourceCulture);
            }
        }
        
        internal static string RunStartSubAction_4 {
            get {
                return ResourceManager.GetString("RunStartSubAction_4", resourceCulture);
            }
        }
        
        internal static string RunStartSubAction_5 {
            get {
                return ResourceManager.GetString("RunStartSubAction_5", resourceCulture);
            }
        }
        
        internal static string RunStartSubAction_6 {
            get {
                return ResourceManager.GetString("RunStartSubAction_6", resourceCulture);
            }
        }
        
        internal static string RunStartSubAction_7 {
            get {
                return ResourceManager.GetString("RunStartSubAction_7", resourceCulture);
            }
        }
        
        internal static string RunStartSubAction_8 {
            get {
                return ResourceManager.GetString("RunStartSubAction_8", resourceCulture);
            }
        }
        
        internal static string RunStartSubAction_9 {
            get {
                return ResourceManager.GetString("RunStartSubAction_9", resourceCulture);
            }
        }
        
        internal static string RunState {
            get {
                return ResourceManager.GetString("RunState", resourceCulture);
            }
        }
        
        internal static string RunsTrend {
            get {
                return ResourceManager.GetString("RunsTrend", resourceCulture);
            }
        }
        
        internal static string RunsTrend_Date {
            get {
                return ResourceManager.GetString("RunsTrend_Date", resourceCulture);
            }
        }
        
        internal static string RunsTrend_RunId {
            get {
                return ResourceManager.GetString("RunsTrend_RunId", resourceCulture);
            }
        }
        
        internal static string RunsTrend_TestName {
            get {
                return ResourceManager.GetString("RunsTrend_TestName", resourceCulture);
            }
        }
        
        internal static string RuntimeMonitors {
            get {
                return ResourceManager.GetString("RuntimeMonitors", resourceCulture);
            }
        }
        
        internal static string RuntimeSetting {
            get {
                return ResourceManager.GetString("RuntimeSetting", resourceCulture);
            }
        }
        
        internal static string RuntimeState {
            get {
                return ResourceManager.GetString("RuntimeState", resourceCulture);
            }
        }
        
        internal static string RunVusers {
            get {
                return ResourceManager.GetString("RunVusers", resourceCulture);
            }
        }
        
        internal static string Run_finished_msg {
            get {
                return ResourceManager.GetString("Run_finished_msg", resourceCulture);
            }
        }
        
        internal static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        internal static string SaveAndRun {
            get {
                return ResourceManager.GetString("SaveAndRun", resourceCulture);
            }
        }
        
        internal static string scheduled {
            get {
                return ResourceManager.GetString("scheduled", resourceCulture);
            }
        }
        
        internal static string Scheduler {
            get {
                return ResourceManager.GetString("Scheduler", resourceCulture);
            }
        }
        
        internal static string Script {
            get {
                return ResourceManager.GetString("Script", resourceCulture);
            }
        }
        
        internal static string ScriptCheckedOut {
            get {
                return ResourceManager.GetString("ScriptCheckedOut", resourceCulture);
            }
        }
        
        internal static string scriptCheckedoutByUser {
            get {
                return ResourceManager.GetString("scriptCheckedoutByUser", resourceCulture);
            }
        }
        
        internal static string scriptIsNotCheckedout {
            get {
                return ResourceManager.GetString("scriptIsNotCheckedout", resourceCulture);
            }
        }
        
        internal static string ScriptLocked {
            get {
                return ResourceManager.GetString("ScriptLocked", resourceCulture);
            }
        }
        
        internal static string Scripts_UploadScripts_Bytes {
            get {
                return ResourceManager.GetString("Scripts_UploadScripts_Bytes", resourceCulture);
            }
        }
        
        internal static string Scripts_UploadScripts_GB {
            get {
                return ResourceManager.GetString("Scripts_UploadScripts_GB", resourceCulture);
            }
        }
        
        internal static string Scripts_UploadScripts_KB {
            get {
                return ResourceManager.GetString("Scripts_UploadScripts_KB", resourceCulture);
            }
        }
        
        internal static string Scripts_UploadScripts_MB {
            get {
                return ResourceManager.GetString("Scripts_UploadScripts_MB", resourceCulture);
            }
        }
        
        internal static string Scripts_UploadScripts_Please_select_folder {
            get {
                return ResourceManager.GetString("Scripts_UploadScripts_Please_select_folder", resourceCulture);
            }
        }
        
        internal static string Scripts_UploadScripts_PressUploadToContinue {
            get {
                return ResourceManager.GetString("Scripts_UploadScripts_PressUploadToContinue", resourceCulture);
            }
        }
        
        internal static string Scripts_UploadScripts_SelectAtLeastOneScript {
            get {
                return ResourceManager.GetString("Scripts_UploadScripts_SelectAtLeastOneScript", resourceCulture);
            }
        }
        
        internal static string Scripts_UploadScripts_SelectionCanceled {
            get {
                return ResourceManager.GetString("Scripts_UploadScripts_SelectionCanceled", resourceCulture);
            }
        }
        
        internal static string Scripts_UploadScripts_SelectOnlyZippedScripts {
            get {
                return ResourceManager.GetString("Scripts_UploadScripts_SelectOnlyZippedScripts", resourceCulture);
            }
        }
        
        internal static string Scripts_UploadScripts_Select_Script_to_upload {
            get {
                return ResourceManager.GetString("Scripts_UploadScripts_Select_Script_to_upload", resourceCulture);
            }
        }
        
        internal static string Scripts_UploadScripts_ServerProccessing {
            get {
                return ResourceManager.GetString("Scripts_UploadScripts_ServerProccessing", resourceCulture);
            }
        }
        
        internal static string Scripts_UploadScripts_Unable_to_upload {
            get {
                return ResourceManager.GetString("Scripts_UploadScripts_Unable_to_upload", resourceCulture);
            }
        }
        
        internal static string Scripts_UploadScripts_Uploaded {
            get {
                return ResourceManager.GetString("Scripts_UploadScripts_Uploaded", resourceCulture);
            }
        }
        
        internal static string Scripts_UploadScripts_Uploaded1 {
            get {
                return ResourceManager.GetString("Scripts_UploadScripts_Uploaded1", resourceCulture);
            }
        }
        
        internal static string Scripts_UploadScripts_Uploaded2 {
            get {
                return ResourceManager.GetString("Scripts_UploadScripts_Uploaded2", resourceCulture);
            }
        }
        
        internal static string Scripts_UploadScripts_UploadPending {
            get {
                return ResourceManager.GetString("Scripts_UploadScripts_UploadPending", resourceCulture);
            }
        }
        
        internal static string Scripts_VuserScripts_ConfirmChanges {
            get {
                return ResourceManager.GetString("Scripts_VuserScripts_ConfirmChanges", resourceCulture);
            }
        }
        
        internal static string Scripts_VuserScripts_NoScriptSelected {
            get {
                return ResourceManager.GetString("Scripts_VuserScripts_NoScriptSelected", resourceCulture);
            }
        }
    }
}
