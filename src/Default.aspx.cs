using System;
using IXVEVO.PC.Web.UI.Core;


/// <summary>
///    Summary description for Default.
/// </summary>
public partial class Default : PageBase
{
	protected void Page_Load(object sender, System.EventArgs e)
	{
		// Root page only redirects to the PCX application.
		Response.Redirect(@"/loadtest/PCX");
	}
}
