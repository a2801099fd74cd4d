// Loads the monitor types as soon as the page opens.
function onAddMonitorPageLoad() {
    document.getElementById(elementPrefix + 'BtnGetAvailableMonitors').click();
}
