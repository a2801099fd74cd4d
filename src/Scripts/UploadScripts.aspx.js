// The folder the scripts go to: the full path ('\'-separated) of the folder selected in the tree.
function selectedFolderPath() {
    var names = [];
    for (var li = document.querySelector('li[aria-selected="true"]'); li && li.tagName === 'LI'; li = li.parentNode.parentNode)
        names.unshift(li.querySelector('a[href*="Click:"], span').textContent.trim());
    return names.join('\\');
}

// Posts each chosen zip to the upload handler with the page's settings and lists what it answered.
function uploadScripts() {
    var input = document.querySelector('input[type=file][name*="AsyncScriptUploadControl"]');
    var handler = input.parentNode.getAttribute('data-handler');
    var checked = function (name) { return document.querySelector('input[name$="' + name + '"]:checked').value; };
    var versioning = document.querySelector('input[type=checkbox][name$="checkBoxbVersion"]');
    var url = handler + '?refid=' + encodeURIComponent(_data_ref) + '&uploadTo=' + encodeURIComponent(selectedFolderPath()) +
        '&scriptExits=' + checked('scriptExists') + '&uploadMode=' + checked('uploadMode') + '&keepCheckout=' + (versioning && versioning.checked);
    var results = document.getElementById('uploadResults');
    Array.prototype.forEach.call(input.files, function (file) {
        var data = new FormData();
        data.append('file', file);
        var request = new XMLHttpRequest();
        request.open('POST', url);
        request.onload = function () {
            JSON.parse(request.responseText).forEach(function (result) {
                var line = document.createElement('div');
                line.textContent = result ? result.UploadedMessage : file.name + ': the upload failed.';
                results.appendChild(line);
            });
        };
        request.send(data);
    });
}
