// Ticking a process row puts its PID (the row's last cell) into the hidden field that "End process" reads.
document.addEventListener('change', function (e) {
    var box = e.target;
    if (box.type !== 'checkbox' || !/gridView\$selected$/.test(box.name)) return;
    var row = box.parentNode.parentNode;
    var hidden = document.querySelector('input[name$="hidProcessID"]');
    hidden.value = box.checked ? row.cells[row.cells.length - 1].textContent.trim() : '';
});

function alertMessageActionNotAuthorized() {
    alert('You are not authorized to perform this action.');
}

function alertMessageOperationHasFailed() {
    alert('The operation has failed.');
}
