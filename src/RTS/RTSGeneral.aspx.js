// Client script of the settings pages (RTS/RTSettings, RTS/GeneralSettings, RTS/Options).

// The pages' scripts wait for the editor frame through $(selector).ready/.on; this is the part of that they use.
function $(selector) {
    var element = document.querySelector(selector);
    return {
        ready: function (handler) { window.addEventListener('load', handler); },
        on: function (name, handler) { if (element) element.addEventListener(name, handler); }
    };
}

function findInput(suffix) {
    var inputs = document.getElementsByTagName('input');
    for (var i = 0; i < inputs.length; i++) {
        if (inputs[i].id.slice(-suffix.length) === suffix) return inputs[i];
    }
    return null;
}

function setChangeWasMade() {
    var changed = findInput('hidIsChangeWasMade');
    if (changed) changed.value = '1';
}

// A click on a tab of the settings tree shows that tab.
window.addEventListener('load', function () {
    var tree = document.querySelector('[id$="NavTree"]');
    if (!tree) return;
    var links = tree.getElementsByTagName('a');
    for (var i = 0; i < links.length; i++) {
        if (links[i].parentNode.getElementsByTagName('ul').length > 0 || links[i].href.indexOf('Click:') < 0) continue;
        links[i].onclick = function () {
            findInput('hidSelectedTab').value = this.textContent;
            findInput('btnRefresh').click();
            return false;
        };
    }
});
