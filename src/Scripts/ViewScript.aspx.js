// Shows the selected file's code (hidCode, marked up by the server with SPACE/NEW_LINE/BOLD tags).
document.addEventListener('DOMContentLoaded', function () {
    var code = document.querySelector('input[name$="hidCode"]');
    document.getElementById('codeView').textContent = code.value.replace(/BOLD_START|BOLD_END/g, '').replace(/NEW_LINE/g, '\n').replace(/SPACE/g, '    ');
});

// Shows another action or file: the server reads it from hidSelectedAction.
function changeSelectedAction(fileName, name) {
    document.querySelector('input[name$="hidSelectedAction"]').value = fileName;
    document.querySelector('input[name$="btnRefresh"]').click();
}
