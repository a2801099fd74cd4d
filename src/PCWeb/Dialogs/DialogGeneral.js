// General script of the dashboard's dialogs; each dialog's own behaviour is in its page's script.
