function templateResourceId() {
    return document.querySelector('input[name$="HiddenFieldResourceId"]').value;
}

function openUploadAttachment() {
    window.open('UploadAttachment.aspx?resourceId=' + encodeURIComponent(templateResourceId()), 'UploadAttachment');
}

// The download button carries the template file's name as its command argument.
function openDownloadAttachment(button) {
    window.open('DownloadAttachment.aspx?resourceId=' + encodeURIComponent(templateResourceId()) +
        '&fileName=' + encodeURIComponent(button.getAttribute('data-argument')), 'DownloadAttachment');
}
