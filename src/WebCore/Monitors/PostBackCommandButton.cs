using System.Web.UI;
using System.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.WebControls
{
	/// <summary>A control that hands the commands posted to it to the control that registered as its target.</summary>
	public interface IPostBackCommandTarget
	{
		/// <summary>A client callback (__CALLBACKID = the button's UniqueID, __CALLBACKPARAM = "command|parameters"); its return value goes back to the client.</summary>
		string HandleCallBackCommand(string commandButtonId, string command, string parameters);

		/// <summary>A postback of the button (a click on it, or __EVENTTARGET = its UniqueID with __EVENTARGUMENT = the parameters).</summary>
		void HandlePostBackCommand(string commandButtonId, string command, string parameters);
	}

	/// <summary>A hidden submit button that client script clicks to run its command (CommandName) on the server.</summary>
	public class PostBackCommandButton : WebControl, IPostBackEventHandler, ICallbackEventHandler
	{
		private IPostBackCommandTarget _target;
		private string _callbackArgument;

		public PostBackCommandButton() : base(HtmlTextWriterTag.Input)
		{
		}

		public string CommandName { get; set; }

		public void RegisterCommandTarget(IPostBackCommandTarget target)
		{
			_target = target;
		}

		protected override void OnPreRender(System.EventArgs e)
		{
			base.OnPreRender(e);
			// Makes the page include the client callback script (WebForm_DoCallback).
			Page.ClientScript.GetCallbackEventReference(this, "''", "null", null);
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "submit");
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			writer.AddAttribute(HtmlTextWriterAttribute.Value, CommandName ?? "");
			writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
			base.AddAttributesToRender(writer);
		}

		public void RaisePostBackEvent(string eventArgument)
		{
			if (_target != null)
				_target.HandlePostBackCommand(ID, CommandName, eventArgument ?? "");
		}

		public void RaiseCallbackEvent(string eventArgument)
		{
			_callbackArgument = eventArgument ?? "";
		}

		public string GetCallbackResult()
		{
			var separator = _callbackArgument.IndexOf('|');
			var command = separator < 0 ? _callbackArgument : _callbackArgument.Substring(0, separator);
			return _target == null ? null : _target.HandleCallBackCommand(ID, command, separator < 0 ? "" : _callbackArgument.Substring(separator + 1));
		}
	}
}
