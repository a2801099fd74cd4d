// The report toolbar's export buttons click the hosted grid's own export button (PDF or CSV); the operations report
// hosts no such grid: its export downloads the operations workbook from the operations report handler.
function exportCloudReport(kind) {
    var inputs = document.getElementsByTagName("input");
    for (var i = 0; i < inputs.length; i++)
        if (/\$hostedControl\$btnExport2/.test(inputs[i].name) && inputs[i].name.slice(-kind.length) === kind) {
            inputs[i].click();
            return false;
        }
    window.location.href = "/loadtest/PCControls/OperationReportDownload.ashx";
    return false;
}

// The toolbar's help button: the help page of the report's topic, as the site's help buttons open it.
function ShowHelp(topic) {
    window.open("/loadtest/Help/?topic=" + encodeURIComponent(topic), "Help");
}
