// Stand-in for the Telerik Web UI control library, written for this project from how its pages call it.
// Page-level managers and containers: script/style managers, the AJAX manager and panel (plain containers;
// ResponseScripts become startup scripts; AjaxRequest is raised on a postback whose __EVENTTARGET is the
// manager's or panel's UniqueID, with __EVENTARGUMENT as e.Argument), the loading panel, and the window
// manager (RadAlert registers a startup script calling alert(...); its windows render as links or, when
// VisibleOnPageLoad, as an iframe of NavigateUrl).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public partial class RadScriptManager : ScriptManager { }

    public partial class RadStyleSheetManager : Control
    {
        /// <summary>
        /// Renders nothing in this stub, while Telerik's stylesheet manager outputs links to the
        /// controls' combined stylesheets.
        /// </summary>
        protected override void Render(HtmlTextWriter writer) { }
    }

    public partial class AjaxRequestEventArgs : EventArgs
    {
        public AjaxRequestEventArgs(string argument) { Argument = argument; }
        public string Argument { get; private set; }
    }

    public delegate void RadAjaxControlAjaxRequestEventHandler(object sender, AjaxRequestEventArgs e);

    internal static class ResponseScriptWriter
    {
        internal static void Register(Control c, List<string> scripts)
        {
            if (c.Page == null) return;
            for (int i = 0; i < scripts.Count; i++)
                ScriptManager.RegisterStartupScript(c.Page, c.GetType(), c.UniqueID + "_rs" + i, scripts[i], true);
        }
    }

    [ParseChildren(true), PersistChildren(false)]
    public partial class RadAjaxManager : Control, IPostBackEventHandler
    {
        public List<string> ResponseScripts { get; } = new List<string>();
        public event RadAjaxControlAjaxRequestEventHandler AjaxRequest;

        public void RaisePostBackEvent(string eventArgument) { AjaxRequest?.Invoke(this, new AjaxRequestEventArgs(eventArgument)); }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page != null) Page.ClientScript.GetPostBackEventReference(this, "");
            ResponseScriptWriter.Register(this, ResponseScripts);
        }

        protected override void Render(HtmlTextWriter writer) { }
    }

    public partial class RadAjaxPanel : Panel, IPostBackEventHandler
    {
        public string LoadingPanelID { get; set; }
        public List<string> ResponseScripts { get; } = new List<string>();
        public event RadAjaxControlAjaxRequestEventHandler AjaxRequest;

        public string GetAjaxEventReference(string argument) { return Page.ClientScript.GetPostBackEventReference(this, argument); }

        public void RaisePostBackEvent(string eventArgument) { AjaxRequest?.Invoke(this, new AjaxRequestEventArgs(eventArgument)); }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ResponseScriptWriter.Register(this, ResponseScripts);
        }
    }

    public partial class RadAjaxLoadingPanel : Panel
    {

        /// <summary>Shown by client script only while a partial request runs, so it renders nothing.</summary>
        protected override void Render(HtmlTextWriter writer) { }
    }

    [ParseChildren(ChildrenAsProperties = true), PersistChildren(false)]
    public partial class RadWindow : RadWebControl
    {
        public string NavigateUrl { get; set; }
        public bool VisibleOnPageLoad { get; set; }
        public string Title { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateInstance(TemplateInstance.Single), Browsable(false)]
        public ITemplate ContentTemplate { get; set; }

        protected override void CreateChildControls()
        {
            if (ContentTemplate != null) ContentTemplate.InstantiateIn(this);
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            EnsureChildControls();
        }

        protected override void RenderContents(HtmlTextWriter w)
        {
            if (!string.IsNullOrEmpty(Title)) { w.RenderBeginTag(HtmlTextWriterTag.H3); w.WriteEncodedText(Title); w.RenderEndTag(); }
            if (ContentTemplate != null) { base.RenderContents(w); return; }
            if (string.IsNullOrEmpty(NavigateUrl)) return;
            string url = ResolveClientUrl(NavigateUrl);
            if (VisibleOnPageLoad)
            {
                w.AddAttribute(HtmlTextWriterAttribute.Src, url);
                if (!Width.IsEmpty) w.AddAttribute(HtmlTextWriterAttribute.Width, Width.ToString());
                if (!Height.IsEmpty) w.AddAttribute(HtmlTextWriterAttribute.Height, Height.ToString());
                w.RenderBeginTag(HtmlTextWriterTag.Iframe);
                w.RenderEndTag();
            }
            else
            {
                w.AddAttribute(HtmlTextWriterAttribute.Href, url);
                w.AddAttribute(HtmlTextWriterAttribute.Target, "_blank");
                w.RenderBeginTag(HtmlTextWriterTag.A);
                w.WriteEncodedText(string.IsNullOrEmpty(Title) ? url : Title);
                w.RenderEndTag();
            }
        }
    }

    [ParseChildren(true), PersistChildren(false)]
    public partial class RadWindowManager : RadWindow
    {
        private ControlList<RadWindow> _windows;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ControlList<RadWindow> Windows { get { return _windows ?? (_windows = new ControlList<RadWindow>(this)); } }


        /// <summary>Shows the message in the browser's alert box when the page loads.</summary>
        public void RadAlert(string text, int? width, int? height, string title, string callBackFn, string imgUrl)
        {
            // Width, height, title and imgUrl are ignored here. The callback is called with no
            // argument as soon as the browser's alert box is dismissed. Telerik's RadAlert opens
            // its own dialog window with that size, title and image.
            string script = "alert(" + HttpUtility.JavaScriptStringEncode(text, true) + ");";
            if (!string.IsNullOrEmpty(callBackFn)) script += callBackFn + "();";
            ScriptManager.RegisterStartupScript(Page, GetType(), UniqueID + "_alert" + Guid.NewGuid().ToString("N"), script, true);
        }

        public void RadAlert(string text, int? width, int? height, string title, string callBackFn)
        {
            RadAlert(text, width, height, title, callBackFn, null);
        }

        protected override void RenderContents(HtmlTextWriter w)
        {
            foreach (var window in Windows) window.RenderControl(w);
        }
    }
}
