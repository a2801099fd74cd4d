namespace Resources {
    internal partial class JSResource {
        
        internal static string Search {
            get {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }
        
        internal static string Searchhostattributes {
            get {
                return ResourceManager.GetString("Searchhostattributes", resourceCulture);
            }
        }
        
        internal static string SecondBlock {
            get {
                return ResourceManager.GetString("SecondBlock", resourceCulture);
            }
        }
        
        internal static string Seconds {
            get {
                return ResourceManager.GetString("Seconds", resourceCulture);
            }
        }
        
        internal static string SelectColor {
            get {
                return ResourceManager.GetString("SelectColor", resourceCulture);
            }
        }
        
        internal static string selectColumns {
            get {
                return ResourceManager.GetString("selectColumns", resourceCulture);
            }
        }
        
        internal static string Selected {
            get {
                return ResourceManager.GetString("Selected", resourceCulture);
            }
        }
        
        internal static string SelectionRatio {
            get {
                return ResourceManager.GetString("SelectionRatio", resourceCulture);
            }
        }
        
        internal static string SelectLoadGeneratorsMessage {
            get {
                return ResourceManager.GetString("SelectLoadGeneratorsMessage", resourceCulture);
            }
        }
        
        internal static string SelectNextRow {
            get {
                return ResourceManager.GetString("SelectNextRow", resourceCulture);
            }
        }
        
        internal static string selectTag {
            get {
                return ResourceManager.GetString("selectTag", resourceCulture);
            }
        }
        
        internal static string selectViews {
            get {
                return ResourceManager.GetString("selectViews", resourceCulture);
            }
        }
        
        internal static string ServiceVirtualization {
            get {
                return ResourceManager.GetString("ServiceVirtualization", resourceCulture);
            }
        }
        
        internal static string Sessionless {
            get {
                return ResourceManager.GetString("Sessionless", resourceCulture);
            }
        }
        
        internal static string SessionlessHits {
            get {
                return ResourceManager.GetString("SessionlessHits", resourceCulture);
            }
        }
        
        internal static string SessionlessPages {
            get {
                return ResourceManager.GetString("SessionlessPages", resourceCulture);
            }
        }
        
        internal static string SessionlessUrlsSessions {
            get {
                return ResourceManager.GetString("SessionlessUrlsSessions", resourceCulture);
            }
        }
        
        internal static string Sessions {
            get {
                return ResourceManager.GetString("Sessions", resourceCulture);
            }
        }
        
        internal static string SetThresholdWindowWidth {
            get {
                return ResourceManager.GetString("SetThresholdWindowWidth", resourceCulture);
            }
        }
        
        internal static string Settings {
            get {
                return ResourceManager.GetString("Settings", resourceCulture);
            }
        }
        
        internal static string SEV_AddServicesSimulationProjectDialog_NoSimulationProjectFilesWereSelectedError {
            get {
                return ResourceManager.GetString("SEV_AddServicesSimulationProjectDialog_NoSimulationProjectFilesWereSelectedError", resourceCulture);
            }
        }
        
        internal static string SEV_AddServicesSimulationProjectDialog_NotSupportedSimulationProjectFileExtensionError {
            get {
                return ResourceManager.GetString("SEV_AddServicesSimulationProjectDialog_NotSupportedSimulationProjectFileExtensionError", resourceCulture);
            }
        }
        
        internal static string SEV_Deletion_Confirmation_Message {
            get {
                return ResourceManager.GetString("SEV_Deletion_Confirmation_Message", resourceCulture);
            }
        }
        
        internal static string SEV_Deletion_Header {
            get {
                return ResourceManager.GetString("SEV_Deletion_Header", resourceCulture);
            }
        }
        
        internal static string SEV_select_a_file {
            get {
                return ResourceManager.GetString("SEV_select_a_file", resourceCulture);
            }
        }
        
        internal static string SEV_Undeploying_Confirmation_Message {
            get {
                return ResourceManager.GetString("SEV_Undeploying_Confirmation_Message", resourceCulture);
            }
        }
        
        internal static string SEV_Undeploying_header {
            get {
                return ResourceManager.GetString("SEV_Undeploying_header", resourceCulture);
            }
        }
        
        internal static string SEV_zip_Password_required {
            get {
                return ResourceManager.GetString("SEV_zip_Password_required", resourceCulture);
            }
        }
        
        internal static string sharedResources {
            get {
                return ResourceManager.GetString("sharedResources", resourceCulture);
            }
        }
        
        internal static string ShortDateFormat {
            get {
                return ResourceManager.GetString("ShortDateFormat", resourceCulture);
            }
        }
        
        internal static string ShortDateTimeFormat {
            get {
                return ResourceManager.GetString("ShortDateTimeFormat", resourceCulture);
            }
        }
        
        internal static string show {
            get {
                return ResourceManager.GetString("show", resourceCulture);
            }
        }
        
        internal static string ShowCloudHostsSummary {
            get {
                return ResourceManager.GetString("ShowCloudHostsSummary", resourceCulture);
            }
        }
        
        internal static string ShowGraph {
            get {
                return ResourceManager.GetString("ShowGraph", resourceCulture);
            }
        }
        
        internal static string ShowHidden {
            get {
                return ResourceManager.GetString("ShowHidden", resourceCulture);
            }
        }
        
        internal static string ShowMore {
            get {
                return ResourceManager.GetString("ShowMore", resourceCulture);
            }
        }
        
        internal static string showOnline {
            get {
                return ResourceManager.GetString("showOnline", resourceCulture);
            }
        }
        
        internal static string Showonlyselected {
            get {
                return ResourceManager.GetString("Showonlyselected", resourceCulture);
            }
        }
        
        internal static string SkipMonitors {
            get {
                return ResourceManager.GetString("SkipMonitors", resourceCulture);
            }
        }
        
        internal static string slaFailed {
            get {
                return ResourceManager.GetString("slaFailed", resourceCulture);
            }
        }
        
        internal static string slaPassed {
            get {
                return ResourceManager.GetString("slaPassed", resourceCulture);
            }
        }
        
        internal static string SLAReport {
            get {
                return ResourceManager.GetString("SLAReport", resourceCulture);
            }
        }
        
        internal static string SLAStatus {
            get {
                return ResourceManager.GetString("SLAStatus", resourceCulture);
            }
        }
        
        internal static string SLA_Wizard_Internal_error_Cant {
            get {
                return ResourceManager.GetString("SLA_Wizard_Internal_error_Cant", resourceCulture);
            }
        }
        
        internal static string SLA_Wizard_LoadCriteriaRangesMessage1 {
            get {
                return ResourceManager.GetString("SLA_Wizard_LoadCriteriaRangesMessage1", resourceCulture);
            }
        }
        
        internal static string SLA_Wizard_LoadCriteriaRangesMessage2 {
            get {
                return ResourceManager.GetString("SLA_Wizard_LoadCriteriaRangesMessage2", resourceCulture);
            }
        }
        
        internal static string SLA_Wizard_RangesBetweenMessage {
            get {
                return ResourceManager.GetString("SLA_Wizard_RangesBetweenMessage", resourceCulture);
            }
        }
        
        internal static string SLA_Wizard_RangesGreaterThanMessage {
            get {
                return ResourceManager.GetString("SLA_Wizard_RangesGreaterThanMessage", resourceCulture);
            }
        }
        
        internal static string SLA_Wizard_RangesLessThanMessage {
            get {
                return ResourceManager.GetString("SLA_Wizard_RangesLessThanMessage", resourceCulture);
            }
        }
        
        internal static string Source {
            get {
                return ResourceManager.GetString("Source", resourceCulture);
            }
        }
        
        internal static string Specific {
            get {
                return ResourceManager.GetString("Specific", resourceCulture);
            }
        }
        
        internal static string Start {
            get {
                return ResourceManager.GetString("Start", resourceCulture);
            }
        }
        
        internal static string StartAndEndTimeAreMandetoryFields {
            get {
                return ResourceManager.GetString("StartAndEndTimeAreMandetoryFields", resourceCulture);
            }
        }
        
        internal static string startPage {
            get {
                return ResourceManager.GetString("startPage", resourceCulture);
            }
        }
        
        internal static string StartTime {
            get {
                return ResourceManager.GetString("StartTime", resourceCulture);
            }
        }
        
        internal static string StartTimeInvalid {
            get {
                return ResourceManager.GetString("StartTimeInvalid", resourceCulture);
            }
        }
        
        internal static string State {
            get {
                return ResourceManager.GetString("State", resourceCulture);
            }
        }
        
        internal static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        
        internal static string StopOperation {
            get {
                return ResourceManager.GetString("StopOperation", resourceCulture);
            }
        }
        
        internal static string StopOperationConfirmationDialog {
            get {
                return ResourceManager.GetString("StopOperationConfirmationDialog", resourceCulture);
            }
        }
        
        internal static string Stopped {
            get {
                return ResourceManager.GetString("Stopped", resourceCulture);
            }
        }
        
        internal static string Stopping {
            get {
                return ResourceManager.GetString("Stopping", resourceCulture);
            }
        }
        
        internal static string StopProcess {
            get {
                return ResourceManager.GetString("StopProcess", resourceCulture);
            }
        }
        
        internal static string StopProcessConfirmationDialog {
            get {
                return ResourceManager.GetString("StopProcessConfirmationDialog", resourceCulture);
            }
        }
        
        internal static string StopRun {
            get {
                return ResourceManager.GetString("StopRun", resourceCulture);
            }
        }
        
        internal static string SuccessRate {
            get {
                return ResourceManager.GetString("SuccessRate", resourceCulture);
            }
        }
        
        internal static string SummaryGraph {
            get {
                return ResourceManager.GetString("SummaryGraph", resourceCulture);
            }
        }
        
        internal static string SummaryGraphExplain {
            get {
                return ResourceManager.GetString("SummaryGraphExplain", resourceCulture);
            }
        }
        
        internal static string Task {
            get {
                return ResourceManager.GetString("Task", resourceCulture);
            }
        }
        
        internal static string TaskRunning {
            get {
                return ResourceManager.GetString("TaskRunning", resourceCulture);
            }
        }
        
        internal static string TemplatedGroups {
            get {
                return ResourceManager.GetString("TemplatedGroups", resourceCulture);
            }
        }
        
        internal static string Templates_OnlineHostAjaxTemplate_AllVusersTerminatedConfirm {
            get {
                return ResourceManager.GetString("Templates_OnlineHostAjaxTemplate_AllVusersTerminatedConfirm", resourceCulture);
            }
        }
        
        internal static string Templates_OnlineHostAjaxTemplate_StopAllUsers {
            get {
                return ResourceManager.GetString("Templates_OnlineHostAjaxTemplate_StopAllUsers", resourceCulture);
            }
        }
        
        internal static string Templates_OnlineHostAjaxTemplate_Terminal_session_settings {
            get {
                return ResourceManager.GetString("Templates_OnlineHostAjaxTemplate_Terminal_session_settings", resourceCulture);
            }
        }
        
        internal static string TerminalSessionsheigth {
            get {
                return ResourceManager.GetString("TerminalSessionsheigth", resourceCulture);
            }
        }
        
        internal static string TerminalSessionswidth {
            get {
                return ResourceManager.GetString("TerminalSessionswidth", resourceCulture);
            }
        }
        
        internal static string Terminating {
            get {
                return ResourceManager.GetString("Terminating", resourceCulture);
            }
        }
        
        internal static string TerminationFailed {
            get {
                return ResourceManager.GetString("TerminationFailed", resourceCulture);
            }
        }
        
        internal static string Test {
            get {
                return ResourceManager.GetString("Test", resourceCulture);
            }
        }
        
        internal static string TestCheckedOut {
            get {
                return ResourceManager.GetString("TestCheckedOut", resourceCulture);
            }
        }
        
        internal static string Tester {
            get {
                return ResourceManager.GetString("Tester", resourceCulture);
            }
        }
        
        internal static string TestExpressText {
            get {
                return ResourceManager.GetString("TestExpressText", resourceCulture);
            }
        }
        
        internal static string TestHistory {
            get {
                return ResourceManager.GetString("TestHistory", resourceCulture);
            }
        }
        
        internal static string TestHistoryCheckOut {
            get {
                return ResourceManager.GetString("TestHistoryCheckOut", resourceCulture);
            }
        }
        
        internal static string TestHistoryCheckOutMsg {
            get {
                return ResourceManager.GetString("TestHistoryCheckOutMsg", resourceCulture);
            }
        }
        
        internal static string TestHistoryCheckOutTooltip {
            get {
                return ResourceManager.GetString("TestHistoryCheckOutTooltip", resourceCulture);
            }
        }
        
        internal static string TestHistoryTestIsCheckedOut {
            get {
                return ResourceManager.GetString("TestHistoryTestIsCheckedOut", resourceCulture);
            }
        }
        
        internal static string TestHistoryView {
            get {
                return ResourceManager.GetString("TestHistoryView", resourceCulture);
            }
        }
        
        internal static string TestHistoryViewTestTooltip {
            get {
                return ResourceManager.GetString("TestHistoryViewTestTooltip", resourceCulture);
            }
        }
        
        internal static string TestId {
            get {
                return ResourceManager.GetString("TestId", resourceCulture);
            }
        }
        
        internal static string testingHosts {
            get {
                return ResourceManager.GetString("testingHosts", resourceCulture);
            }
        }
        
        internal static string testLab {
            get {
                return ResourceManager.GetString("testLab", resourceCulture);
            }
        }
        
        internal static string TestList_Version {
            get {
                return ResourceManager.GetString("TestList_Version", resourceCulture);
            }
        }
        
        internal static string TestLocked {
            get {
                return ResourceManager.GetString("TestLocked", resourceCulture);
            }
        }
        
        internal static string testManagement {
            get {
                return ResourceManager.GetString("testManagement", resourceCulture);
            }
        }
        
        internal static string TestName {
            get {
                return ResourceManager.GetString("TestName", resourceCulture);
            }
        }
        
        internal static string testPlan {
            get {
                return ResourceManager.GetString("testPlan", resourceCulture);
            }
        }
        
        internal static string testResources {
            get {
                return ResourceManager.GetString("testResources", resourceCulture);
            }
        }
        
        internal static string TestRuns {
            get {
                return ResourceManager.GetString("TestRuns", resourceCulture);
            }
        }
        
        internal static string TestRunStarted {
            get {
                return ResourceManager.GetString("TestRunStarted", resourceCulture);
            }
        }
        
        internal static string TestRunStopping {
            get {
                return ResourceManager.GetString("TestRunStopping", resourceCulture);
            }
        }
        
        internal static string ThisLGwasremoved {
            get {
                return ResourceManager.GetString("ThisLGwasremoved", resourceCulture);
            }
        }
        
        internal static string Time {
            get {
                return ResourceManager.GetString("Time", resourceCulture);
            }
        }
        
        internal static string TimeAgoFormat {
            get {
                return ResourceManager.GetString("TimeAgoFormat", resourceCulture);
            }
        }
        
        internal static string TimeRemainingFormat {
            get {
                return ResourceManager.GetString("TimeRemainingFormat", resourceCulture);
            }
        }
        
        internal static string TimeShortMS {
            get {
                return ResourceManager.GetString("TimeShortMS", resourceCulture);
            }
        }
        
        internal static string Timeslot {
            get {
                return ResourceManager.GetString("Timeslot", resourceCulture);
            }
        }
        
        internal static string TimeslotDuration {
            get {
                return ResourceManager.GetString("TimeslotDuration", resourceCulture);
            }
        }
        
        internal static string TimeSlotID {
            get {
                return ResourceManager.GetString("TimeSlotID", resourceCulture);
            }
        }
        
        internal static string timeslotIn {
            get {
                return ResourceManager.GetString("timeslotIn", resourceCulture);
            }
        }
        
        internal static string timeslotincludeLG {
            get {
                return ResourceManager.GetString("timeslotincludeLG", resourceCulture);
            }
        }
        
        internal static string TimeslotName {
            get {
                return ResourceManager.GetString("TimeslotName", resourceCulture);
            }
        }
        
        internal static string TimeslotNotFuture {
            get {
                return ResourceManager.GetString("TimeslotNotFuture", resourceCulture);
            }
        }
        
        internal static string TimeslotNotOpen {
            get {
                return ResourceManager.GetString("TimeslotNotOpen", resourceCulture);
            }
        }
        
        internal static string timeslots {
            get {
                return ResourceManager.GetString("timeslots", resourceCulture);
            }
        }
        
        internal static string Timeslots_Dialog_Available {
            get {
                return ResourceManager.GetString("Timeslots_Dialog_Available", resourceCulture);
            }
        }
        
        internal static string Timeslots_Dialog_MinDurationValidation {
            get {
                return ResourceManager.GetString("Timeslots_Dialog_MinDurationValidation", resourceCulture);
            }
        }
        
        internal static string Timeslots_Dialog_Reserved {
            get {
                return ResourceManager.GetString("Timeslots_Dialog_Reserved", resourceCulture);
            }
        }
        
        internal static string Timeslots_Dialog_VudsLabel {
            get {
                return ResourceManager.GetString("Timeslots_Dialog_VudsLabel", resourceCulture);
            }
        }
        
        internal static string Timeslots_Dialog_VusersLabel {
            get {
                return ResourceManager.GetString("Timeslots_Dialog_VusersLabel", resourceCulture);
            }
        }
        
        internal static string TimeSlot_dayNames {
            get {
                return ResourceManager.GetString("TimeSlot_dayNames", resourceCulture);
            }
        }
        
        internal static string TimeSlot_daysName {
            get {
                return ResourceManager.GetString("TimeSlot_daysName", resourceCulture);
            }
        }
        
        internal static string TimeSlot_monthNames {
            get {
                return ResourceManager.GetString("TimeSlot_monthNames", resourceCulture);
            }
        }
        
        internal static string TimeSlot_rightPaneWidth {
            get {
                return ResourceManager.GetString("TimeSlot_rightPaneWidth", resourceCulture);
            }
        }
        
        internal static string TimeSlot_selectedDate {
            get {
                return ResourceManager.GetString("TimeSlot_selectedDate", resourceCulture);
            }
        }
        
        internal static string TimeSlot_summaryEndDateFormat {
            get {
                return ResourceManager.GetString("TimeSlot_summaryEndDateFormat", resourceCulture);
            }
        }
        
        internal static string TimeSlot_summaryStartDateFormat {
            get {
                return ResourceManager.GetString("TimeSlot_summaryStartDateFormat", resourceCulture);
            }
        }
        
        internal static string TimeSlot_WeekView_diffYearMonth {
            get {
                return ResourceManager.GetString("TimeSlot_WeekView_diffYearMonth", resourceCulture);
            }
        }
        
        internal static string TimeSlot_WeekView_SameYearDiffMonth {
            get {
                return ResourceManager.GetString("TimeSlot_WeekView_SameYearDiffMonth", resourceCulture);
            }
        }
        
        internal static string TimeSlot_WeekView_SameYearMonth {
            get {
                return ResourceManager.GetString("TimeSlot_WeekView_SameYearMonth", resourceCulture);
            }
        }
        
        internal static string TimeSpanFullFormat {
            get {
                return ResourceManager.GetString("TimeSpanFullFormat", resourceCulture);
            }
        }
        
        internal static string TimeSpanHourMinFormat {
            get {
                return ResourceManager.GetString("TimeSpanHourMinFormat", resourceCulture);
            }
        }
        
        internal static string TimeSpanMinFormat {
            get {
                return ResourceManager.GetString("TimeSpanMinFormat", resourceCulture);
            }
        }
        
        internal static string TitleInfo_IgnoredHits {
            get {
                return ResourceManager.GetString("TitleInfo_IgnoredHits", resourceCulture);
            }
        }
        
        internal static string Today {
            get {
                return ResourceManager.GetString("Today", resourceCulture);
            }
        }
        
        internal static string Tomorrow {
            get {
                return ResourceManager.GetString("Tomorrow", resourceCulture);
            }
        }
        
        internal static string ToolBar_AddinsPage {
            get {
                return ResourceManager.GetString("ToolBar_AddinsPage", resourceCulture);
            }
        }
        
        internal static string ToolBar_BestPractices {
            get {
                return ResourceManager.GetString("ToolBar_BestPractices", resourceCulture);
            }
        }
        
        internal static string ToolBar_PCCommunityForum {
            get {
                return ResourceManager.GetString("ToolBar_PCCommunityForum", resourceCulture);
            }
        }
        
        internal static string ToolBar_PCwebsite {
            get {
                return ResourceManager.GetString("ToolBar_PCwebsite", resourceCulture);
            }
        }
        
        internal static string ToolBar_ProductFeatureMovies {
            get {
                return ResourceManager.GetString("ToolBar_ProductFeatureMovies", resourceCulture);
            }
        }
        
        internal static string TopologBrowserIsNotSupported {
            get {
                return ResourceManager.GetString("TopologBrowserIsNotSupported", resourceCulture);
            }
        }
        
        internal static string topologies {
            get {
                return ResourceManager.GetString("topologies", resourceCulture);
            }
        }
        
        internal static string TopologOneNodeShouldBeSelected {
            get {
                return ResourceManager.GetString("TopologOneNodeShouldBeSelected", resourceCulture);
            }
        }
        
        internal static string Topology {
            get {
                return ResourceManager.GetString("Topology", resourceCulture);
            }
        }
        
        internal static string Topologyr_OS_Type {
            get {
                return ResourceManager.GetString("Topologyr_OS_Type", resourceCulture);
            }
        }
        
        internal static string TopologySelectedNodesMustBe {
            get {
                return ResourceManager.GetString("TopologySelectedNodesMustBe", resourceCulture);
            }
        }
        
        internal static string TopologySiteScopeServerIsNotSet {
            get {
                return ResourceManager.GetString("TopologySiteScopeServerIsNotSet", resourceCulture);
            }
        }
        
        internal static string Topology_Active_Directory {
            get {
                return ResourceManager.GetString("Topology_Active_Directory", resourceCulture);
            }
        }
        
        internal static string Topology_Actual_Size {
            get {
                return ResourceManager.GetString("Topology_Actual_Size", resourceCulture);
            }
        }
        
        internal static string Topology_Application {
            get {
                return ResourceManager.GetString("Topology_Application", resourceCulture);
            }
        }
        
        internal static string Topology_App_Server_General {
            get {
                return ResourceManager.GetString("Topology_App_Server_General", resourceCulture);
            }
        }
        
        internal static string Topology_AUTDeletionConfirmationMessage {
            get {
                return ResourceManager.GetString("Topology_AUTDeletionConfirmationMessage", resourceCulture);
            }
        }
        
        internal static string Topology_AUTHosts {
            get {
                return ResourceManager.GetString("Topology_AUTHosts", resourceCulture);
            }
        }
        
        internal static string Topology_AUT_Host {
            get {
                return ResourceManager.GetString("Topology_AUT_Host", resourceCulture);
            }
        }
        
        internal static string Topology_AUT_Host_Description {
            get {
                return ResourceManager.GetString("Topology_AUT_Host_Description", resourceCulture);
            }
        }
        
        internal static string Topology_AUT_Host_Template {
            get {
                return ResourceManager.GetString("Topology_AUT_Host_Template", resourceCulture);
            }
        }
        
        internal static string Topology_AUT_Host_Template_Description {
            get {
                return ResourceManager.GetString("Topology_AUT_Host_Template_Description", resourceCulture);
            }
        }
        
        internal static string Topology_AUT_Host_Template_Disabled {
            get {
                return ResourceManager.GetString("Topology_AUT_Host_Template_Disabled", resourceCulture);
            }
        }
        
        internal static string Topology_AUT_Host_Template_Enabled {
            get {
                return ResourceManager.GetString("Topology_AUT_Host_Template_Enabled", resourceCulture);
            }
        }
        
        internal static string Topology_Cancel_String {
            get {
                return ResourceManager.GetString("Topology_Cancel_String", resourceCulture);
            }
        }
        
        internal static string Topology_Caption {
            get {
                return ResourceManager.GetString("Topology_Caption", resourceCulture);
            }
        }
        
        internal static string Topology_Caption_Description {
            get {
                return ResourceManager.GetString("Topology_Caption_Description", resourceCulture);
            }
        }
        
        internal static string Topology_Close_String {
            get {
                return ResourceManager.GetString("Topology_Close_String", resourceCulture);
            }
        }
        
        internal static string Topology_Comments {
            get {
                return ResourceManager.GetString("Topology_Comments", resourceCulture);
            }
        }
        
        internal static string Topology_Comments_Description {
            get {
                return ResourceManager.GetString("Topology_Comments_Description", resourceCulture);
            }
        }
        
        internal static string Topology_ConfigureMonitors {
            get {
                return ResourceManager.GetString("Topology_ConfigureMonitors", resourceCulture);
            }
        }
        
        internal static string Topology_Configure_Monitors {
            get {
                return ResourceManager.GetString("Topology_Configure_Monitors", resourceCulture);
            }
        }
        
        internal static string Topology_Configure_Monitors_Failed {
            get {
                return ResourceManager.GetString("Topology_Configure_Monitors_Failed", resourceCulture);
            }
        }
        
        internal static string Topology_Configure_Monitors_Failed_Empty_Url {
            get {
                return ResourceManager.GetString("Topology_Configure_Monitors_Failed_Empty_Url", resourceCulture);
            }
        }
        
        internal static string Topology_Copy {
            get {
                return ResourceManager.GetString("Topology_Copy", resourceCulture);
            }
        }
        
        internal static string Topology_Copy_of_string {
            get {
                return ResourceManager.GetString("Topology_Copy_of_string", resourceCulture);
            }
        }
        
        internal static string Topology_Copy_Tooltip {
            get {
                return ResourceManager.GetString("Topology_Copy_Tooltip", resourceCulture);
            }
        }
        
        internal static string Topology_Custom_Application {
            get {
                return ResourceManager.GetString("Topology_Custom_Application", resourceCulture);
            }
        }
        
        internal static string Topology_Cut {
            get {
                return ResourceManager.GetString("Topology_Cut", resourceCulture);
            }
        }
        
        internal static string Topology_Cut_Tooltip {
            get {
                return ResourceManager.GetString("Topology_Cut_Tooltip", resourceCulture);
            }
        }
        
        internal static string Topology_Database {
            get {
                return ResourceManager.GetString("Topology_Database", resourceCulture);
            }
        }
        
        internal static string Topology_Database_General {
            get {
                return ResourceManager.GetString("Topology_Database_General", resourceCulture);
            }
        }
        
        internal static string Topology_Database_Login {
            get {
                return ResourceManager.GetString("Topology_Database_Login", resourceCulture);
            }
        }
        
        internal static string Topology_Database_Password {
            get {
                return ResourceManager.GetString("Topology_Database_Password", resourceCulture);
            }
        }
        
        internal static string Topology_Database_Password_Description {
            get {
                return ResourceManager.GetString("Topology_Database_Password_Description", resourceCulture);
            }
        }
        
        internal static string Topology_Database_Port {
            get {
                return ResourceManager.GetString("Topology_Database_Port", resourceCulture);
            }
        }
        
        internal static string Topology_Database_Port_Description {
            get {
                return ResourceManager.GetString("Topology_Database_Port_Description", resourceCulture);
            }
        }
        
        internal static string Topology_Database_SID {
            get {
                return ResourceManager.GetString("Topology_Database_SID", resourceCulture);
            }
        }
        
        internal static string Topology_Database_SID_Description {
            get {
                return ResourceManager.GetString("Topology_Database_SID_Description", resourceCulture);
            }
        }
        
        internal static string Topology_DB2_Database {
            get {
                return ResourceManager.GetString("Topology_DB2_Database", resourceCulture);
            }
        }
        
        internal static string Topology_DB2_Database_Description {
            get {
                return ResourceManager.GetString("Topology_DB2_Database_Description", resourceCulture);
            }
        }
        
        internal static string Topology_DB2_Port {
            get {
                return ResourceManager.GetString("Topology_DB2_Port", resourceCulture);
            }
        }
        
        internal static string Topology_DB2_Port_Description {
            get {
                return ResourceManager.GetString("Topology_DB2_Port_Description", resourceCulture);
            }
        }
        
        internal static string Topology_Delete {
            get {
                return ResourceManager.GetString("Topology_Delete", resourceCulture);
            }
        }
        
        internal static string Topology_Deleted {
            get {
                return ResourceManager.GetString("Topology_Deleted", resourceCulture);
            }
        }
        
        internal static string Topology_Delete_Tooltip {
            get {
                return ResourceManager.GetString("Topology_Delete_Tooltip", resourceCulture);
            }
        }
        
        internal static string Topology_deployPALTemplates_Apply_Label {
            get {
                return ResourceManager.GetString("Topology_deployPALTemplates_Apply_Label", resourceCulture);
            }
        }
        
        internal static string Topology_deployPALTemplates_AUTHost_Label {
            get {
                return ResourceManager.GetString("Topology_deployPALTemplates_AUTHost_Label", resourceCulture);
            }
        }
        
        internal static string Topology_deployPALTemplates_ClearExistingMonitors_Label {
            get {
                return ResourceManager.GetString("Topology_deployPALTemplates_ClearExistingMonitors_Label", resourceCulture);
            }
        }
        
        internal static string Topology_deployPALTemplates_Name_Label {
            get {
                return ResourceManager.GetString("Topology_deployPALTemplates_Name_Label", resourceCulture);
            }
        }
        
        internal static string Topology_deployPALTemplates_NoTemplateSelected_Message {
            get {
                return ResourceManager.GetString("Topology_deployPALTemplates_NoTemplateSelected_Message", resourceCulture);
            }
        }
        
        internal static string Topology_deployPALTemplates_SelectPackage_Label {
            get {
                return ResourceManager.GetString("Topology_deployPALTemplates_SelectPackage_Label", resourceCulture);
            }
        }
        
        internal static string Topology_deployPALTemplates_Select_Label {
            get {
                return ResourceManager.GetString("Topology_deployPALTemplates_Select_Label", resourceCulture);
            }
        }
        
        internal static string Topology_deployPALTemplates_Settings_Label {
            get {
                return ResourceManager.GetString("Topology_deployPALTemplates_Settings_Label", resourceCulture);
            }
        }
        
        internal static string Topology_deployPALTemplates_Templates_Label {
            get {
                return ResourceManager.GetString("Topology_deployPALTemplates_Templates_Label", resourceCulture);
            }
        }
        
        internal static string Topology_DeployStatusDescription_Clearing {
            get {
                return ResourceManager.GetString("Topology_DeployStatusDescription_Clearing", resourceCulture);
            }
        }
        
        internal static string Topology_DeployStatusDescription_CreatingGroup {
            get {
                return ResourceManager.GetString("Topology_DeployStatusDescription_CreatingGroup", resourceCulture);
            }
        }
        
        internal static string Topology_DeployStatusDescription_DeployFailed {
            get {
                return ResourceManager.GetString("Topology_DeployStatusDescription_DeployFailed", resourceCulture);
            }
        }
        
        internal static string Topology_DeployStatusDescription_DeployingHostTemplate {
            get {
                return ResourceManager.GetString("Topology_DeployStatusDescription_DeployingHostTemplate", resourceCulture);
            }
        }
        
        internal static string Topology_DeployStatusDescription_DeployingNodeTemplate {
            get {
                return ResourceManager.GetString("Topology_DeployStatusDescription_DeployingNodeTemplate", resourceCulture);
            }
        }
        
        internal static string Topology_DeployStatusDescription_DeploySucceeded {
            get {
                return ResourceManager.GetString("Topology_DeployStatusDescription_DeploySucceeded", resourceCulture);
            }
        }
        
        internal static string Topology_DeployStatusDescription_ImportingHostTemplate {
            get {
                return ResourceManager.GetString("Topology_DeployStatusDescription_ImportingHostTemplate", resourceCulture);
            }
        }
        
        internal static string Topology_DeployStatusDescription_ImportingNodeTemplate {
            get {
                return ResourceManager.GetString("Topology_DeployStatusDescription_ImportingNodeTemplate", resourceCulture);
            }
        }
        
        internal static string Topology_DeployStatusDescription_Skipped {
            get {
                return ResourceManager.GetString("Topology_DeployStatusDescription_Skipped", resourceCulture);
            }
        }
        
        internal static string Topology_Deploy_Monitor_Template {
            get {
                return ResourceManager.GetString("Topology_Deploy_Monitor_Template", resourceCulture);
            }
        }
        
        internal static string Topology_Deploy_PAL_Template {
            get {
                return ResourceManager.GetString("Topology_Deploy_PAL_Template", resourceCulture);
            }
        }
        
        internal static string Topology_Deploy_PAL_Template_tooltip {
            get {
                return ResourceManager.GetString("Topology_Deploy_PAL_Template_tooltip", resourceCulture);
            }
        }
        
        internal static string Topology_Description {
            get {
                return ResourceManager.GetString("Topology_Description", resourceCulture);
            }
        }
    }
}
