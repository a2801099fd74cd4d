// Shows the loading message of the page's loading overlay until the page has loaded.
(function () {
    var label = document.querySelector('[id$="_uiLoadingOverlayScreenControl_lblLoadingMessage"]');
    if (!label) {
        return;
    }
    label.innerHTML = '<%$ Resources:JSResource, PreperingLoadingMessage %>';
    window.addEventListener('load', function () {
        label.innerHTML = '';
    });
})();
