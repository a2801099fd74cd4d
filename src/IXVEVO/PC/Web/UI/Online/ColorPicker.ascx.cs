/*
 * Backs a colour picker popup. On load it registers the picker's client script. When OK is
 * clicked, it reads the measurement id and the colour written into the hidden fields, strips '#'
 * and parses the rest as hex. An empty colour ends the handler before parsing.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using IXVEVO.PC.Web.UI.util;
using IXVEVO.LT.Logger;
using System.Drawing;

namespace IXVEVO.PC.Web.UI.Online
{
	public class ColorPicker : OnlineViewBaseControl
	{
		#region Public members
		protected HtmlInputButton btnShowColorPickerModalPopup;
		protected Panel pnlColorPicker;
		protected Button btnColorPickerOk;
		protected HtmlInputButton btnColorPickerCancel;
		protected HiddenField hidColorPickerSelectedMsrId;
		protected HiddenField hidColorPickerSelectedColor;
		protected AjaxControlToolkit.ModalPopupExtender popextColorPicker;
		#endregion
		#region Private members
		private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ColorPicker));
		#endregion
		#region Event Handlers

		protected void Page_Load(object sender, EventArgs e)
		{
			_logger.Entry("Page_Load");
			PageHeaderManager.RegisterJavascriptInclude(Page, "ColorPicker.ascx.js", ResolveUrl("~/Online/View/ColorPicker.ascx.js"));
			_logger.Exit("Page_Load");
		}

		protected void btnColorPickerOk_Click(object sender, EventArgs e)
		{
			_logger.Entry("btnColorPickerOk_Click");
			var sMsrId = hidColorPickerSelectedMsrId.Value;
			var sColor = hidColorPickerSelectedColor.Value;
			// Trim removes '#' at either end, so "#FF0000" becomes "FF0000".
			sColor = sColor.Trim('#');
			_logger.Debug("sMsrId=" + sMsrId + "; sColor=" + sColor);
			// A value that was empty or only "#" leaves the handler here, before any hex parsing.
			if (string.IsNullOrEmpty(sColor))
			{
				_logger.Exit("btnColorPickerOk_Click");
				return;
			}
			// Forces alpha to 0xFF so the colour is opaque; "FF0000" becomes 0xFFFF0000. Non-hex
			// input throws here.
			var color = Color.FromArgb((int)(Convert.ToUInt32(sColor, 16) | 0xff000000));
			_logger.Exit("btnColorPickerOk_Click");
		}

		#endregion
	}
}
