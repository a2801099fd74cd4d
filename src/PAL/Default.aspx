<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.Default" %>
<%@ Register TagPrefix="uc" TagName="AddTabControl" Src="~/PAL/AddTabControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="EditViewControl" Src="~/PAL/EditViewControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="EditViewInfoControl" Src="~/PAL/EditViewInfoControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="PALMenuControl" Src="~/PAL/PALMenuControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="TabOptionsControl" Src="~/PAL/TabOptionsControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="ColorPicker" Src="~/Common/ColorPicker.ascx" %>
<%@ Register TagPrefix="ut" Namespace="IXVEVO.PC.Web.UI.UserSite.UserControls" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<%@ Register TagPrefix="wc" Namespace="IXVEVO.PC.Web.UI.WebControls" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
    <asp:UpdatePanel ID="panelPALPanels" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:HiddenField ID="EmptyControl" runat="server" />
            <ajaxToolkit:ModalPopupExtender ID="MPEAddTab" runat="server" TargetControlID="EmptyControl" PopupControlID="PanelAddTabUserControl" />
            <ajaxToolkit:ModalPopupExtender ID="MPEEditViewControl" runat="server" TargetControlID="EmptyControl" PopupControlID="PanelEditViewControl" />
            <ajaxToolkit:ModalPopupExtender ID="MPEEditViewInfoControl" runat="server" TargetControlID="EmptyControl" PopupControlID="PanelEditViewInfoControl" />
            <ajaxToolkit:ModalPopupExtender ID="MPEColorPicker" runat="server" TargetControlID="EmptyControl" PopupControlID="PanelColorPickerControl" />
            <asp:Panel ID="PanelAddTabUserControl" runat="server" Style="display:none"><uc:AddTabControl ID="AddTabControl" runat="server" /></asp:Panel>
            <asp:Panel ID="PanelEditViewControl" runat="server" Style="display:none"><uc:EditViewControl ID="EditViewControl" runat="server" /></asp:Panel>
            <asp:Panel ID="PanelEditViewInfoControl" runat="server" Style="display:none"><uc:EditViewInfoControl ID="EditViewInfoControl" runat="server" /></asp:Panel>
            <asp:Panel ID="PanelColorPickerControl" runat="server" Style="display:none"><uc:ColorPicker ID="ColorPickerControl" runat="server" /></asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="panelPal" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <uc:PALMenuControl ID="PALMenuControl" runat="server" />
            <asp:Button ID="btnRefreshLayout" runat="server" Style="display:none" OnClick="btnRefreshLayout_Click" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="panelPALToolBar" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:Label ID="lblReportName" runat="server" />
            <telerik:RadToolBar ID="toolbar" runat="server" OnButtonClick="OnToolbarButtonClick">
                <Items>
                    <telerik:RadToolBarButton CommandName="Back" Text="Back" PostBack="false" />
                    <telerik:RadToolBarButton CommandName="SetThreshold" Text="Thresholds" PostBack="false" />
                    <telerik:RadToolBarButton CommandName="QuickMapping" Text="Mapping" PostBack="false" />
                    <telerik:RadToolBarButton CommandName="MonitorsMapping" Text="Monitors mapping" PostBack="false" />
                    <telerik:RadToolBarButton CommandName="Scaling" Text="Scaling" PostBack="false" />
                    <telerik:RadToolBarButton CommandName="Filter" Text="Filter" PostBack="false" />
                    <telerik:RadToolBarDropDown Text="Layout">
                        <Buttons>
                            <telerik:RadToolBarButton CommandName="LayoutOneItemInEachRow" Text="One view in a row" />
                            <telerik:RadToolBarButton CommandName="LayoutTwoItemsInEachRow" Text="Two views in a row" />
                            <telerik:RadToolBarButton CommandName="EditLayout" Text="Edit layout" />
                        </Buttons>
                    </telerik:RadToolBarDropDown>
                    <telerik:RadToolBarDropDown Text="Tabs" />
                    <telerik:RadToolBarButton IsSeparator="true" />
                    <telerik:RadToolBarButton CommandName="Refresh" Text="Refresh" PostBack="false" />
                    <telerik:RadToolBarButton CommandName="ExportToPDF" Text="Export to PDF" />
                    <telerik:RadToolBarButton IsSeparator="true" />
                    <telerik:RadToolBarButton CommandName="OnlineBuffering" Text="Buffering online data" PostBack="false" />
                    <telerik:RadToolBarButton CommandName="OnlineRefresh" Text="Show new data" PostBack="false" />
                    <telerik:RadToolBarButton CommandName="OnlineMessage" Text="The run finished" PostBack="false" />
                    <site:HelpToolBarButton Text="Help" PostBack="false" />
                </Items>
            </telerik:RadToolBar>
            <asp:HiddenField ID="hidDoRefresh" runat="server" Value="-1" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <ut:TabStrip ID="tabStrip" runat="server" />
    <uc:TabOptionsControl ID="TabOptionsControl" runat="server" />
    <asp:Table ID="tabsList" runat="server" />
    <asp:UpdatePanel ID="panelPALLayout" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <wc:AJAXWebPartManager ID="WebPartManager1" runat="server" />
            <asp:Table ID="TabsHolder" runat="server" />
            <asp:PlaceHolder ID="HiddenTabs" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:HiddenField ID="HidSelectedTabIndex" runat="server" />
    <asp:HiddenField ID="HidActiveWebPartID" runat="server" />
    <asp:HiddenField ID="HidItemTypeID" runat="server" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:Timer ID="tmrAutoRefresh" runat="server" Enabled="false" OnTick="tmrAutoRefresh_Tick" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server" />
</asp:Content>
