// Ticking a task's row enables Remove; Remove then posts the toolbar's Remove item back with the ticked rows.
document.addEventListener('change', function (e) {
    var box = e.target;
    if (box.type !== 'checkbox' || !/gridView\$selected$/.test(box.name)) return;
    var remove = document.querySelector('[data-command="Remove"]');
    if (document.querySelector('input[name$="gridView$selected"]:checked')) remove.removeAttribute('disabled');
    else remove.setAttribute('disabled', 'disabled');
});

document.addEventListener('click', function (e) {
    var remove = e.target.closest('span[data-command="Remove"]');
    if (remove && !remove.hasAttribute('disabled'))
        __doPostBack(remove.parentNode.id.replace(/_/g, '$'), '1');
});
