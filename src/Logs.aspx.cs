using IXVEVO.PC.Web.UI.Core;
using System;


/// <summary>
///    Summary description for Logs.
/// </summary>
public partial class Logs : PageBase
{
	/// <summary>
	/// Page_Load
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e">EventArgs</param>
	protected void Page_Load(object sender, EventArgs e)
	{
		// This page only redirects to the dashboard.
		Response.Redirect("~/PCWEB/Dashboard.aspx");
	}
}
