// Add license: the key typed in the page's box becomes the value of the toolbar's first item (posted under
// the toolbar's name as "0:<key>"), then that item is clicked.
function insertLicense() {
    var field = document.createElement('input');
    field.type = 'hidden';
    field.name = licensesToolbarId;
    field.value = '0:' + document.getElementById('licenseKey').value;
    document.forms[0].appendChild(field);
    __doPostBack(licensesToolbarId, '0');
}
