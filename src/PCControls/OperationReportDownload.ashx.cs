/*
 * Sends the operations report as an xlsx attachment. The headers are set before the method check,
 * so a HEAD request gets the same headers with a 200 and no report is built. For other methods,
 * the session's reports presenter creates the file for the external session ID and TransmitFile
 * sends it. If creation fails, the handler logs the error and returns a 500 with no body.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.PAL.PresentationModel;
using IXVEVO.PC.Security.SSO;
using System;
using System.Web;
using System.Web.SessionState;

namespace IXVEVO.PC.Web.UI.UserSite.PCControls
{
	/// <summary>
	/// Summary description for OperationsReportDownload
	/// </summary>
	public class OperationsReportDownload : IHttpHandler, IRequiresSessionState
	{
		private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(OperationsReportDownload));

		public bool IsReusable
		{
			get
			{
				// Reuse is possible because the handler keeps no per-request fields, only the
				// static logger.
				return true;
			}
		}

		public void ProcessRequest(HttpContext context)
		{
			context.Response.ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
			context.Response.AddHeader("content-disposition", "attachment;filename=\"operationsReport.xlsx\"");
			context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
			context.Response.BufferOutput = false;

			// HEAD method is used by jquery.filedownload
			// It surpass actual report creation
			if (context.Request.HttpMethod == "HEAD")
			{
				context.Response.StatusCode = 200;

				return;
			}

			String imagePath;
			try
			{
				imagePath = TypedSession.iPCPresenter.GetReportsPresenter().DownloadOperationsData(TypedSession.ExternalSessionID);
			}
			catch (Exception e)
			{
				_logger.Error("Problem downloading operations report", e);

				context.Response.StatusCode = 500;
				return;
			}


			// TransmitFile writes the file at the returned path to the response without loading it
			// into memory.
			context.Response.TransmitFile(imagePath);
		}
	}
}
