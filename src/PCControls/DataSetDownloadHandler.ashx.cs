/*
 * Streams the first attachment of the data set named by DataSetId as a zip download. Requests with
 * If-Modified-Since get a 304. A missing or non-numeric ID, a data set with no attachment, or any
 * exception gives a 404 with "DataSet was not found."
 */
using System;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.PAL;

namespace IXVEVO.PC.Web.UI.UserSite.PCControls
{
	/// <summary>
	/// Summary description for DataSetDownloadHandler
	/// </summary>
	public class DataSetDownloadHandler : IHttpHandler, IRequiresSessionState
	{
		private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(DataSetDownloadHandler));

		public bool IsReusable
		{
			get
			{
				return false;
			}
		}

		public void ProcessRequest(HttpContext context)
		{
			if (context.Request.Headers["If-Modified-Since"] != null)
			{
				context.Response.StatusCode = 304;
				context.Response.SuppressContent = true;
				return;
			}

			try
			{
				// int.Parse throws on a missing or non-numeric value, and the catch turns that
				// into a 404.
				int dataSetId = int.Parse(context.Request["DataSetId"]);
				var dataSetsBL = BLRegistry.Resolve<IPALDataSetBL>();
				var attachment = dataSetsBL.GetListAttachments(dataSetId).FirstOrDefault();
				if (attachment == null)
				{
					ReturnError(context);
					return;
				}

				context.Response.ContentType = "application/zip";
				context.Response.Cache.SetCacheability(HttpCacheability.Public);
				context.Response.BufferOutput = false;
				// Semicolons are encoded so they cannot split the header parameters; for example,
				// "a;b.zip" is sent as "a%3Bb.zip".
				context.Response.AddHeader("content-disposition", "attachment;filename=\"" + attachment.Name.Replace(";", "%3B") + "\"");

				// With buffering off, the attachment is written directly to the output stream as
				// it is read.
				dataSetsBL.DownloadAttachment(dataSetId, attachment.ID, context.Response.OutputStream);
			}
			catch (Exception ex)
			{
				_logger.Error("Error while downloading dataset.", ex);
				ReturnError(context);
			}
		}

		private static void ReturnError(HttpContext context)
		{
			context.Response.ClearHeaders();
			context.Response.ClearContent();
			context.Response.StatusCode = 404;

			context.Response.Write("DataSet was not found.");
		}
	}
}
