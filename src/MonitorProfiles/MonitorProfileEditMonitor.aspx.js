// Get counters: the server stored the properties; now run the counters command.
function onClientGetCountersClick() {
    document.querySelector('[name$="$PostBackCommandGetCounters"]').click();
}

// Save: the network delay control stores its fields through its callback first; then the profile page saves the edited monitor.
function saveClicked() {
    var ndm = document.querySelector('[name$="$PostBackCommandButtonSaveNDMProps"]');
    if (!ndm) {
        saveInProfile();
        return;
    }
    var v = function (id) {
        var e = document.querySelector('[name$="$' + id + '"]');
        return e.type == 'checkbox' ? (e.checked ? 'on' : 'off') : e.value;
    };
    var props = [v('ListProtocol'), v('TxtPort'), v('ChkShowByDns'), v('TxtPacket'), v('TxtWait'), v('TxtRetries')].join(';');
    WebForm_DoCallback(ndm.name, 'StoreProperties|' + [v('SourceMachinesDropdownlist'), v('TxtDestination'), v('ListPlatform'), props].join('\t'), saveInProfile, null, null, false);
}

function saveInProfile() {
    var profilePage = window.opener || window.parent;
    profilePage.document.querySelector('[name$="$BtnSaveProfile"]').click();
    if (window.opener)
        window.close();
}
