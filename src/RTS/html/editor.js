// The settings editor frame of RTS/RTSettings.aspx: a field for each value that the tab's dyna template names
// (section/field), read from and written back to the page's cfgJson; "part" is "cfg" (settings) or "usp" (run logic).
function showSettings(part) {
    var page = window.parent;
    if (!page.cfgJson || !page.DynaXmlContent) return;
    var values = page.cfgJson[part];
    var template = new DOMParser().parseFromString(page.DynaXmlContent, 'text/xml');
    var form = document.getElementById('settings');
    var sections = template.getElementsByTagName('section');
    for (var s = 0; s < sections.length; s++) {
        var section = sections[s].getAttribute('name');
        var fields = sections[s].getElementsByTagName('field');
        for (var f = 0; f < fields.length; f++) {
            var name = fields[f].getAttribute('name');
            var label = document.createElement('label');
            var input = document.createElement('input');
            input.value = values[section] && values[section][name] !== undefined ? values[section][name] : '';
            input.disabled = page.IsReadonlyUI === true;
            input.onchange = (function (sectionName, fieldName) {
                return function () {
                    values[sectionName] = values[sectionName] || {};
                    values[sectionName][fieldName] = this.value;
                    page.document.getElementById(part === 'usp' ? 'hidJsonRunLogic' : 'hidJson').value = JSON.stringify(values);
                    page.setChangeWasMade();
                };
            })(section, name);
            label.appendChild(document.createTextNode(section + ' / ' + name + ' '));
            label.appendChild(input);
            form.appendChild(label);
            form.appendChild(document.createElement('br'));
        }
    }
}
