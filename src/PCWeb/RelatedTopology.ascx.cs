/*
 * Shows the topology related to the selected test instance, with zoom buttons and a filter title.
 * Page_Load tells the client-side topologyPreviewController which hidden fields carry the topology
 * id and name. OnPreRender fills those fields from the topology presenter. It then updates the
 * toolbar and the filter label and chooses between the view and the disabled panel.
 */
using System;
using IXVEVO.PC.Web.UI.UserSite.Images;
using Mercury.PC.Web.Controls.Topology;
using System.Text;
using IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation;
using Mercury.PC.Web.Controls;

namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public partial class RelatedTopology : IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation.iPCTopologyViewControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {                                      
            StringBuilder sb = new StringBuilder();

            sb.Append(String.Format("topologyPreviewController.topologyIdCtrlId = '{0}';", this._uiTopologyId.ClientID));
            sb.Append(String.Format("topologyPreviewController.topologyNameCtrlId = '{0}';", this._uiTopologyName.ClientID));
                
            IPC.AddJavaScriptCode(sb.ToString());
            // Passes translated text and an image to the divimg1 message.
            this.divimg1.addval(Translate("NoTestwasselected"), Translate("imgNoTestSelected"), "img_noTest");
        }   

        protected override void OnPreRender(EventArgs e)
        {
            // The hidden fields are filled after the base pre-render on every request, so the
            // client sees the presenter's current topology.
            base.OnPreRender(e);
            // Init back end data to front ui elements
            _uiTopologyName.Value = RelatedTopologyName;
            _uiTopologyId.Value = RelatedTopologyId.ToString();

            UpdateToolBarState();
            SetFilterByTitle();
            SetViewEnableMode();
        }

        private int RelatedTopologyId
        {
            get { return Presenter.GetId(); }
        }

        private string RelatedTopologyName
        {
            get { return Presenter.GetName(); }
        }

        public IXVEVO.PC.Web.Presentation.Api.ITopologyPresenter Presenter
        {
            get { return IPC.Presenter.GetTopologyPresenter(); }
        }

        #region toolbar hanlding

        /// <summary>
        /// Buttons are taken by position 0, 1 and 2, so the toolbar markup must keep zoom in, zoom
        /// out and fit in that order.
        /// </summary>
        private Telerik.Web.UI.RadToolBarButton ZoomInToolBar
        {
            get { return (Telerik.Web.UI.RadToolBarButton)toolbar.Items[0]; }
        }

        private Telerik.Web.UI.RadToolBarButton ZoomOutToolBar
        {
            get { return (Telerik.Web.UI.RadToolBarButton)toolbar.Items[1]; }
        }

        private Telerik.Web.UI.RadToolBarButton FitZoomToolBar
        {
            get { return (Telerik.Web.UI.RadToolBarButton)toolbar.Items[2]; }
        }

        private void UpdateToolBarState()
        {
            SetImage(ZoomInToolBar, ConstImages.ZoomIn);
            SetImage(ZoomOutToolBar, ConstImages.ZoomOut);
            SetImage(FitZoomToolBar, ConstImages.FitZoom);

            // An id of 0 or less means there is no topology, and all three buttons are disabled.
            bool isTopologyExist = (this.RelatedTopologyId > 0);
            ZoomInToolBar.Enabled = isTopologyExist;
            ZoomOutToolBar.Enabled = isTopologyExist;
            FitZoomToolBar.Enabled = isTopologyExist;
        }
        #endregion

        protected void SetFilterByTitle()
        {
            this.lblFilter.Text = FilterTitle;
        }

        private void SetViewEnableMode()
        {
            // Any instance id from 0 up counts as selected; -1 hides the view and shows the
            // disabled panel.
            var isEnabled = (IPC.Presenter.GetTestSetPresenter().SelectedTestInstanceId > -1);
            this.disabledPanel.Visible = !isEnabled;
            this.view.Visible = isEnabled;
        }

        /// <summary>
        /// visual canvas height
        /// </summary>
        protected int FrameHeight
        {
            // The height comes from the page, based on whether the web part is full screen.
            get { return this.IPC.GetWebPartFrameHeight(this.CurrentWebPart.IsFullScreen, true); }
            
        }
    }
}
