// Client script of SLA/CalculateSLA.aspx: follows a started recalculation and opens the SLA report.
function showSLAReport(runId, fromQC) {
    window.open('SLAReport.aspx?runId=' + runId + (fromQC ? '&fromQC=Y' : ''), 'SLAReport');
}

// After every (partial) page load: a page whose State is StartProgress asks the server to follow the task until it ends.
function followSLACalculation() {
    var inputs = document.getElementsByTagName('input');
    var state = null, monitor = null;
    for (var i = 0; i < inputs.length; i++) {
        if (/_State$/.test(inputs[i].id)) state = inputs[i];
        if (/_btnShowProgress$/.test(inputs[i].id)) monitor = inputs[i];
    }
    if (state && monitor && state.value === 'StartProgress') {
        monitor.click();
    }
}

window.addEventListener('load', function () {
    if (window.Sys && Sys.WebForms) {
        Sys.WebForms.PageRequestManager.getInstance().add_endRequest(followSLACalculation);
    }
    followSLACalculation();
});
