function wopenModal(url, name, width, height) {
    return window.open(url, name, 'width=' + width + ',height=' + height + ',resizable=yes');
}
