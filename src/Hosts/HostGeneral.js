// General script of the host pages; the data-processing queue's own script is DPQueue.aspx.js.
