/*
 * Lets a user edit the current report's per-measurement-type thresholds (improvement, minor and
 * major regression percentages) and the three colours used for those thresholds. On the first
 * request Page_Load stores the report's original colours and threshold collection in ViewState. On
 * every request it then rebuilds the header row and one row per threshold so that postbacks from
 * these dynamically created controls can be routed. Each numeric box or hidden colour box posts
 * back on change and writes straight into ReportObject. btnOK_Click validates the settings,
 * applies form keys, saves and closes the dialog, while btnResotre_Click puts the ViewState
 * snapshot back and closes without saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Trending.Business.MeasurementManagement;
using IXVEVO.PC.Trending.Business.ReportManagement;
using IXVEVO.PC.Trending.Presentation;
using IXVEVO.PC.Web.UI.UserSite.Common;
using IXVEVO.PC.Web.UI.UserSite.Properties;
using IXVEVO.LT.Logger;
using Telerik.Web.UI;
using IXVEVO.PC.Web.UI.UserSite.Images;

namespace IXVEVO.PC.Web.UI.UserSite.Trend
{
	public partial class SetThreshold : TrendingBase
	{
		/// <summary>
		/// Backing field for MeasurementsGroups, filled on first use and reused for the rest of
		/// this page instance.
		/// </summary>
		private IDictionary<string, GroupSettings> groups;
		/// <summary>
		/// One logger shared by all instances of the page, used where a postback names a regression
		/// type that none of the cases handle.
		/// </summary>
		private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(SetThreshold));
		protected void Page_Load(object sender, EventArgs e)
		{
			PageHeaderManager.RegisterJavascriptInclude(this, "TrendGeneral.js", ResolveUrl("~/Trend/TrendGeneral.js"));
			PageHeaderManager.RegisterJavascriptInclude(this, "SetThreshold.js", ResolveUrl("~/Trend/SetThreshold.aspx.js"));
            PageHeaderManager.RegisterJavascriptInclude(this, "DialogGeneral.js", ResolveUrl("~/PCWeb/Dialogs/DialogGeneral.js"));
            PageHeaderManager.RegisterStylesheetLink(this, "styles.css", ResolveUrl("~/PCWeb/styles.css"), true);

			HelpTopic = Resources.HELP_SECTION_TRENDING_THRESHOLD_SETTINGS;

			// The snapshot is taken only on the first GET, so later postbacks that change
			// ReportObject do not overwrite what btnResotre_Click restores.
			if (!IsPostBack)
			{
				ViewState["Improvement"] = ReportObject.ThresholdColorsSettings.ImprovementColor;
				ViewState["Minor"] = ReportObject.ThresholdColorsSettings.MinorRegressionColor;
				ViewState["Major"] = ReportObject.ThresholdColorsSettings.MajorRegressionColor;
				ViewState["ThresholdsSettings"] = ReportObject.ThresholdsSettings;
			}

			// The table is rebuilt on every request, postbacks included, because ASP.NET only
			// raises TextChanged for dynamic controls that exist again with the same IDs. Building
			// the header first keeps it as row 0 and lets LoadColorPickers find it by the ID
			// "Header".
			LoadThresholdHeaders();
			LoadThresholdRows();

            SetLastFocus();
		}

		/// <summary>
		/// Colour swatches are added here instead of in Page_Load because PreRender runs after the
		/// postback handlers. That way a colour changed by tb_TextChanged in the same request is
		/// already shown in the swatch.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			LoadColorPickers();
			if (!ReportObject.IsAuthorizedEditReport)
			{
				btnOK.ToolTip = Resources.NotAuthorizedError;
				btnOK.Enabled = false;
			}
		}
	
		/// <summary>
		/// Builds seven header cells: 0 is the type label, and the three regression levels each get
		/// a label cell (1, 3, 5) followed by a cell holding a hidden colour box (2, 4, 6).
		/// LoadColorPickers depends on these cell indices and on the box being Controls[0] of its
		/// cell.
		/// </summary>
		private void LoadThresholdHeaders()
		{
			var tableRow = new TableRow { CssClass = "ListTopHeaderStyleStatic", ID = "Header", HorizontalAlign = HorizontalAlign.Center };
			var tableCell = new TableCell();
			tableCell.Attributes.Add("align", "center");
			var label = new Label { Text = Translate("MeasurementType") };
			tableCell.Controls.Add(label);
			tableRow.Cells.Add(tableCell);
			tableCell = new TableCell();
			tableCell.Attributes.Add("align", "center");
			tableCell.Style.Add("BORDER-RIGHT-WIDTH", "0px");
			label = new Label { Text = Translate("Improvement") };
			tableCell.Controls.Add(label);
			tableRow.Cells.Add(tableCell);

			tableCell = new TableCell();
			// The box is hidden but still posted. Its ID, for example "Improvement_color", carries
			// the level name that tb_TextChanged reads back from the part before the underscore,
			// and its ClientID is passed to initColorPickerDialog.
			var improvmentRegTextBox = new TextBox();
			tableCell.Style.Add("BORDER-LEFT-WIDTH", "0px");
			improvmentRegTextBox.TextChanged += tb_TextChanged;
			improvmentRegTextBox.AutoPostBack = true;
			improvmentRegTextBox.ID = string.Format("{0}_color", RegressionLabel.Improvement);
			improvmentRegTextBox.Style.Add("display", "none");
			tableCell.Controls.Add(improvmentRegTextBox);
			tableRow.Cells.Add(tableCell);

			tableCell = new TableCell();
			tableCell.Attributes.Add("align", "center");
			tableCell.Style.Add("BORDER-RIGHT-WIDTH", "0px");
			label = new Label { Text = Translate("MinorRegression") };
			tableCell.Controls.Add(label);
			tableRow.Cells.Add(tableCell);

			tableCell = new TableCell();
			tableCell.Style.Add("BORDER-LEFT-WIDTH", "0px");
			var minorRegTextBox = new TextBox();
			minorRegTextBox.TextChanged += tb_TextChanged;
			minorRegTextBox.AutoPostBack = true;
			minorRegTextBox.ID = string.Format("{0}_color", RegressionLabel.Minor);
			minorRegTextBox.Style.Add("display", "none");
			tableCell.Controls.Add(minorRegTextBox);
			tableRow.Cells.Add(tableCell);

			tableCell = new TableCell();
			tableCell.Attributes.Add("align", "center");
			tableCell.Style.Add("BORDER-RIGHT-WIDTH", "0px");
			label = new Label { Text = Translate("MajorRegression") };
			tableCell.Controls.Add(label);
			tableRow.Cells.Add(tableCell);

			tableCell = new TableCell();
			tableCell.Style.Add("BORDER-LEFT-WIDTH", "0px");
			var majorRegTextBox = new TextBox();
			majorRegTextBox.TextChanged += tb_TextChanged;
			majorRegTextBox.AutoPostBack = true;
			majorRegTextBox.ID = string.Format("{0}_color", RegressionLabel.Major);
			majorRegTextBox.Style.Add("display", "none");
			tableCell.Controls.Add(majorRegTextBox);
			tableRow.Cells.Add(tableCell);
			list.Rows.Add(tableRow);
		}

		/// <summary>
		/// Adds one row per entry in ReportObject.ThresholdsSettings. Each of the three numeric
		/// boxes carries the entry's Type, RegEx and level in attributes so txt_TextChanged can
		/// locate the setting again.
		/// </summary>
		private void LoadThresholdRows()
		{
			var i = 0;
			foreach (var thresholdSettings in ReportObject.ThresholdsSettings)
			{
				// Wording follows the direction: when an increase is good, improvement reads
				// "increase" and both regressions read "decrease"; otherwise it is the reverse.
				var groupName = Translate("decrease");
				var regressionName = Translate("increase");
				if (thresholdSettings.IsIncreaseGood)
				{
					groupName = Translate("increase");
					regressionName = Translate("decrease");
				}

				// i is post-incremented while the class is chosen, so the first row gets
				// ListRowStyle (0 % 2 == 0) and the control IDs below already use 1, for example
				// Improvement_1, Minor1 and Major1.
				var tableRow = new TableRow { CssClass = i++ % 2 == 1 ? "ListAlternatingRowStyle" : "ListRowStyle", HorizontalAlign = HorizontalAlign.Center };
				var tableCell = new TableCell();
				var label = new Label { Text = GetMeasurementTypeName(thresholdSettings.Type, thresholdSettings.RegEx) };
				tableCell.Controls.Add(label);
				tableRow.Cells.Add(tableCell);

				tableCell = new TableCell { ColumnSpan = 2 };
				label = new Label { Text = string.Format("{0} ", Translate("AtLeast")) };
				tableCell.Controls.Add(label);
				var numericTbImprovement = new RadNumericTextBox { NumberFormat = { DecimalDigits = 0 }, MinValue = 0 };
				numericTbImprovement.Attributes["regressionType"] = RegressionLabel.Improvement.ToString();
				numericTbImprovement.Attributes["thresholdSettingsType"] = thresholdSettings.Type;
				numericTbImprovement.Attributes["RegEx"] = thresholdSettings.RegEx;
				numericTbImprovement.ID = string.Format("Improvement_{0}", i);
				numericTbImprovement.AutoPostBack = true;
				numericTbImprovement.TextChanged += txt_TextChanged;
				numericTbImprovement.MaxLength = 3;
				numericTbImprovement.Width = 30;
				// Improvement is stored as a negative percentage and shown as positive: a stored
				// -5 is displayed as 5.
				numericTbImprovement.Text = (thresholdSettings.ImprovementPercentage*-1).ToString();
				tableCell.Controls.Add(numericTbImprovement);
				label = new Label { Text = string.Format(" % {0}", groupName) };
				tableCell.Controls.Add(label);
				tableRow.Cells.Add(tableCell);

				tableCell = new TableCell { ColumnSpan = 2 };
				label = new Label { Text = string.Format("{0} ", GetLocalResourceObject("AtLeast")) };
				tableCell.Controls.Add(label);
				var numericTbMinor = new RadNumericTextBox { NumberFormat = { DecimalDigits = 0 }, MinValue = 0 };
				numericTbMinor.Attributes["regressionType"] = RegressionLabel.Minor.ToString();
				numericTbMinor.Attributes["thresholdSettingsType"] = thresholdSettings.Type; 
				numericTbMinor.Attributes["RegEx"] = thresholdSettings.RegEx; 
				numericTbMinor.ID = numericTbMinor.ID = string.Format("Minor{0}", i);
				numericTbMinor.AutoPostBack = true;
				numericTbMinor.TextChanged += txt_TextChanged;
				numericTbMinor.MaxLength = 3;
				numericTbMinor.Width = 30;
				numericTbMinor.Text = thresholdSettings.MinorRegressionPercentage.ToString();
				tableCell.Controls.Add(numericTbMinor);
				label = new Label { Text = string.Format(" % {0}", regressionName) };
				tableCell.Controls.Add(label);
				tableRow.Cells.Add(tableCell);

				tableCell = new TableCell { ColumnSpan = 2 };
				label = new Label { Text = string.Format("{0} ", GetLocalResourceObject("AtLeast")) };
				tableCell.Controls.Add(label);
				var numericTbMajor = new RadNumericTextBox { NumberFormat = { DecimalDigits = 0 }, MinValue = 0 };
				numericTbMajor.Attributes["regressionType"] = RegressionLabel.Major.ToString();
				numericTbMajor.Attributes["thresholdSettingsType"] = thresholdSettings.Type;
				numericTbMajor.Attributes["RegEx"] = thresholdSettings.RegEx; 
				numericTbMajor.ID = numericTbMajor.ID = numericTbMajor.ID = string.Format("Major{0}", i);
				numericTbMajor.AutoPostBack = true;
				numericTbMajor.TextChanged += txt_TextChanged;
				numericTbMajor.Width = 30;
				numericTbMajor.Text = thresholdSettings.MajorRegressionPercentage.ToString();
				tableCell.Controls.Add(numericTbMajor);
				label = new Label { Text = string.Format(" % {0}", regressionName) };
				tableCell.Controls.Add(label);
				tableRow.Cells.Add(tableCell);
				list.Rows.Add(tableRow);
			}
		}

		/// <summary>
		/// Applies one edited numeric box to the matching setting. If TryParse fails, result stays
		/// 0, so empty or non-numeric text sets that threshold to 0. For Improvement the value is
		/// negated again, so typing 7 stores -7.
		/// </summary>
		private void txt_TextChanged(object sender, EventArgs e)
		{
			var tb = sender as RadNumericTextBox;
			if (tb != null)
			{
				var thresholdSettingsType = tb.Attributes["thresholdSettingsType"];
				var regEx= tb.Attributes["RegEx"];
				var regType = tb.Attributes["regressionType"];
				double result;
				double.TryParse(tb.Text, out result);

				if (regType == RegressionLabel.Improvement.ToString())
				{
					ReportObject.GetThresholdSettings(thresholdSettingsType, regEx).ImprovementPercentage = result*-1;
				}
				else if (regType == RegressionLabel.Minor.ToString())
				{
					ReportObject.GetThresholdSettings(thresholdSettingsType, regEx).MinorRegressionPercentage = result;
				}
				else if (regType == RegressionLabel.Major.ToString())
				{
					ReportObject.GetThresholdSettings(thresholdSettingsType, regEx).MajorRegressionPercentage = result;
				}
				else
				{
					_logger.Error("not able to find selected regression");
				}
				// A new Guid key is used for each registration so that several changes in one
				// postback do not replace each other's script. changeWasMade() is queued every
				// time a box is handled.
				ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), "changeWasMade();", true);
			}
			else
			{
				_logger.Error("TextBox is null");
			}
		}

		/// <summary>
		/// Builds a clickable swatch next to each hidden colour box. In the format string, {0} is
		/// the box's ClientID, {1} is the colour HTML-attribute-encoded for the style, and {2} is
		/// the colour encoded for a JavaScript string inside the onclick attribute.
		/// </summary>
		private void LoadColorPickers()
		{
			var colors = ReportObject.ThresholdColorsSettings;
			var thresholdHeader = list.FindControl("Header") as TableRow;
			if (thresholdHeader != null)
			{
				var literalControl = new LiteralControl();
				var textBoxImprov = thresholdHeader.Cells[2].Controls[0] as TextBox;
				literalControl.Text = string.Format("<table><tr><td style='border-width:0px;'><span style='background-color:{1};cursor:pointer;' onclick=\"initColorPickerDialog('{0}','{2}');\">&nbsp;&nbsp;&nbsp;&nbsp;</span></td></tr></table>",
					textBoxImprov.ClientID, HttpUtility.HtmlAttributeEncode(colors.ImprovementColor), EncodeForScriptAttribute(colors.ImprovementColor));
				thresholdHeader.Cells[2].Controls.Add(literalControl);

				literalControl = new LiteralControl();
				var textBoxMinor = thresholdHeader.Cells[4].Controls[0] as TextBox;
				literalControl.Text = string.Format("<table><tr><td style='border-width:0px;'><span style='background-color:{1};cursor:pointer;' onclick=\"initColorPickerDialog('{0}','{2}');\">&nbsp;&nbsp;&nbsp;&nbsp;</span></td></tr></table>",
					textBoxMinor.ClientID, HttpUtility.HtmlAttributeEncode(colors.MinorRegressionColor), EncodeForScriptAttribute(colors.MinorRegressionColor));
				thresholdHeader.Cells[4].Controls.Add(literalControl);

				literalControl = new LiteralControl();
				var textBoxMajor = thresholdHeader.Cells[6].Controls[0] as TextBox;
				literalControl.Text = string.Format("<table><tr><td style='border-width:0px;'><span style='background-color:{1};cursor:pointer;' onclick=\"initColorPickerDialog('{0}','{2}');\">&nbsp;&nbsp;&nbsp;&nbsp;</span></td></tr></table>",
					textBoxMajor.ClientID, HttpUtility.HtmlAttributeEncode(colors.MajorRegressionColor), EncodeForScriptAttribute(colors.MajorRegressionColor));
				thresholdHeader.Cells[6].Controls.Add(literalControl);
			}
		}

		/// <summary>
		/// The order of encoding matters: JavaScript escaping comes first and HTML attribute
		/// encoding second. The browser HTML-decodes the attribute before running it as script, so
		/// the value reaches the script as a correctly escaped string literal.
		/// </summary>
		private static string EncodeForScriptAttribute(string value)
		{
			return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(value));
		}

		/// <summary>
		/// Writes a picked colour into ReportObject. The level is the ID text before the first
		/// underscore, "Improvement_color" giving "Improvement", and it is compared with literal
		/// names. A prefix with no matching case is only logged, yet changeWasMade() is still
		/// queued.
		/// </summary>
		protected void tb_TextChanged(object sender, EventArgs e)
		{
			var tb = sender as TextBox;
			if (tb!= null)
			{
				var name = tb.ID.Substring(0, tb.ID.IndexOf('_'));
				switch (name)
				{
					case "Improvement":
						ReportObject.ThresholdColorsSettings.ImprovementColor = tb.Text; 
						break;
					case "Minor":
						ReportObject.ThresholdColorsSettings.MinorRegressionColor = tb.Text;
						break;
					case "Major":
						ReportObject.ThresholdColorsSettings.MajorRegressionColor = tb.Text;
						break;
					default:
						_logger.Error("not able to find selected regression");
						break;
				}
				ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), "changeWasMade();", true);
			}
		}

		/// <summary>
		/// The validation loop does not stop at the first bad entry: any entry with minor above
		/// major sets the warning and blocks the save, and the dialog stays open.
		/// </summary>
		protected void btnOK_Click(object sender, EventArgs e)
		{
			var valuesValid = true;
			foreach (var thresholdSettingse in ReportObject.ThresholdsSettings)
			{
				if (thresholdSettingse.MinorRegressionPercentage > thresholdSettingse.MajorRegressionPercentage)
				{
					lblErrMsg.Text = string.Format("<table class='InfoMessage' style='width:500px;'><tr><td><img src='{1}' /></td><td>{0}</td></tr></table>", 
						GetLocalResourceObject("MinorLargerThanMajor"), ConstImages.WARNING_IMAGE);
					valuesValid = false;
				}
			}
			if (valuesValid)
			{
				// Form keys containing "$thrs|" are split on '|', where part 1 is the level, part
				// 2 the type and part 3 the regex. For example "x$thrs|Minor|WEB|.*Hit.*" yields
				// Minor, WEB and .*Hit.*, and its posted value is parsed with 0 as the fallback,
				// negated only for Improvement.
				var modifiedKeys = Request.Form.AllKeys.Where(a => a.Contains("$thrs|")).ToArray();
				foreach (var k in modifiedKeys)
				{
					var regrAsStr = k.Split('|')[1];
					var tmo = k.Split('|')[2];
					var regExstring = k.Split('|')[3];
					double result;
					double.TryParse(Request.Form[k], out result);

					var thresholdSettings = ReportObject.GetThresholdSettingsByRegex(tmo, regExstring);
					switch (regrAsStr)
					{
						case "Improvement":
							thresholdSettings.ImprovementPercentage = result*-1;
							break;
						case "Minor":
							thresholdSettings.MinorRegressionPercentage = result;
							break;
						case "Major":
							thresholdSettings.MajorRegressionPercentage = result;
							break;
						default:
							_logger.Error("not able to find selected regression");
							break;
					}
				}
				// After saving, the opener window is refreshed and the dialog is closed in script,
				// so the report view picks up the new thresholds.
				ReportsManager.SaveReportProperties(ReportObject);
				ReportObject.UpdateLastModified(CurrentUserName);
				ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), "GetRadWindow().BrowserWindow.Refresh();closeWin();", true);
			}
		}

		/// <summary>
		/// Restores the colours and thresholds stored in ViewState on the first request and closes
		/// the dialog. Nothing is saved here, so only the in-memory ReportObject is reset.
		/// </summary>
		protected void btnResotre_Click(object sender, EventArgs e)
		{
			ReportObject.ThresholdColorsSettings.ImprovementColor = ViewState["Improvement"].ToString();
			ReportObject.ThresholdColorsSettings.MinorRegressionColor = ViewState["Minor"].ToString();
			ReportObject.ThresholdColorsSettings.MajorRegressionColor = ViewState["Major"].ToString();
			ReportObject.ThresholdsSettings = ViewState["ThresholdsSettings"] as ICollection<ThresholdSettings>;
			ScriptManager.RegisterStartupScript(Page, Page.GetType(), Guid.NewGuid().ToString(), "closeWin();", true);
		}

		/// <summary>
		/// Builds the label for a row. TRS with the Pass or Fail regex gets the group name plus a
		/// Pass/Fail word, and WEB with the Hit or Throughput regex gets a translated word instead
		/// of a group lookup. For example, WEB with ".*Hit.*" gives "&lt;Hits&gt; (WEB)", and
		/// anything else gives "&lt;FullName&gt; (&lt;type&gt;)".
		/// </summary>
		private string GetMeasurementTypeName(string type, string regEx)
		{
			if (type == "TRS" && regEx == ".*\\:Pass")
			{
				return string.Format("{0} {2} ({1})", MeasurementsGroups[type].FullName, type, GetLocalResourceObject("Pass"));
			}
			if (type == "TRS" && regEx == ".*\\:Fail")
			{
				return string.Format("{0} {2} ({1})", MeasurementsGroups[type].FullName, type, GetLocalResourceObject("Fail"));
			}
			if (type == "WEB" && regEx == ".*Hit.*")
			{
				return string.Format("{1} ({0})", type, Translate("Hits"));
			}
			if (type == "WEB" && regEx == ".*Throughput.*")
			{
				return string.Format("{1} ({0})", type, Translate("Throughput"));
			}
			return string.Format("{0} ({1})", MeasurementsGroups[type].FullName, type);
		}

		/// <summary>
		/// Loads all groups from every category once per page instance and caches them in groups
		/// for the later lookups by type.
		/// </summary>
		private IDictionary<string, GroupSettings> MeasurementsGroups
		{
			get { return groups ?? (groups = MeasurementsManager.GetAllGroupsForAllCategoriesDictionary()); }
		}
	}

}
