// The report toolbar's export buttons click the hosted grid's own export button (PDF or CSV); the operations report
// (the page's name=Operations) hosts no such grid: its export downloads the operations workbook from the operations
// report handler. Elsewhere (a graph, no data) there is no grid export button and the click does nothing.
function exportCloudReport(kind) {
    var inputs = document.getElementsByTagName("input");
    for (var i = 0; i < inputs.length; i++)
        if (/\$hostedControl\$btnExport2/.test(inputs[i].name) && inputs[i].name.slice(-kind.length) === kind) {
            inputs[i].click();
            return false;
        }
    if (/[?&]name=Operations(&|$)/.test(window.location.search))
        window.location.href = "/loadtest/PCControls/OperationReportDownload.ashx";
    return false;
}

// The toolbar's help button: the help page of the report's topic, as the site's help buttons open it.
function ShowHelp(topic) {
    window.open("/loadtest/Help/?topic=" + encodeURIComponent(topic), "Help");
}
