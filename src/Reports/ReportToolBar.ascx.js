// The report toolbar's export buttons click the hosted grid's own export button (PDF or CSV).
function exportCloudReport(kind) {
    var inputs = document.getElementsByTagName("input");
    for (var i = 0; i < inputs.length; i++)
        if (/\$hostedControl\$btnExport2/.test(inputs[i].name) && inputs[i].name.slice(-kind.length) === kind) {
            inputs[i].click();
            break;
        }
    return false;
}
