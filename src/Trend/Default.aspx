<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.Default" %>
<%@ Register TagPrefix="uc" TagName="AddTabControl" Src="~/Trend/AddTabControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="ScalePicker" Src="~/Trend/ScalePicker.ascx" %>
<%@ Register TagPrefix="uc" TagName="EditTrendViewControl" Src="~/Trend/EditTrendViewControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="EditTrendViewInfoControl" Src="~/Trend/EditTrendViewInfoControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="WebPartMenuControl" Src="~/Trend/WebPartMenuControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="ColorPicker" Src="~/Common/ColorPicker.ascx" %>
<%@ Register TagPrefix="ut" Namespace="IXVEVO.PC.Web.UI.UserSite.UserControls" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<%@ Register TagPrefix="wc" Namespace="IXVEVO.PC.Web.UI.WebControls" Assembly="IXVEVO.PC.Web.UI.UserSite" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="panelTrending" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:HiddenField ID="EmptyControl" runat="server" />
            <ajaxToolkit:ModalPopupExtender ID="MPEAddTab" runat="server" TargetControlID="EmptyControl" PopupControlID="PanelAddTabUserControl" />
            <ajaxToolkit:ModalPopupExtender ID="MPEColorPicker" runat="server" TargetControlID="EmptyControl" PopupControlID="PanelColorPickerControl" />
            <ajaxToolkit:ModalPopupExtender ID="MPEScalePicker" runat="server" TargetControlID="EmptyControl" PopupControlID="PanelScalePickerControl" />
            <ajaxToolkit:ModalPopupExtender ID="MPEEditTrendViewControl" runat="server" TargetControlID="EmptyControl" PopupControlID="PanelEditTrendViewControl" />
            <ajaxToolkit:ModalPopupExtender ID="MPEEditTrendViewInfoControl" runat="server" TargetControlID="EmptyControl" PopupControlID="PanelEditTrendViewInfoControl" />
            <asp:Panel ID="PanelAddTabUserControl" runat="server" Style="display:none"><uc:AddTabControl ID="AddTabControl" runat="server" /></asp:Panel>
            <asp:Panel ID="PanelColorPickerControl" runat="server" Style="display:none"><uc:ColorPicker ID="ColorPickerControl" runat="server" /></asp:Panel>
            <asp:Panel ID="PanelScalePickerControl" runat="server" Style="display:none"><uc:ScalePicker ID="ScalePickerControl" runat="server" /></asp:Panel>
            <asp:Panel ID="PanelEditTrendViewControl" runat="server" Style="display:none"><uc:EditTrendViewControl ID="EditTrendViewControl" runat="server" /></asp:Panel>
            <asp:Panel ID="PanelEditTrendViewInfoControl" runat="server" Style="display:none"><uc:EditTrendViewInfoControl ID="EditTrendViewInfoControl" runat="server" /></asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Panel ID="Panel1" runat="server">
        <asp:Label ID="lblReportName" runat="server" />
        <telerik:RadToolBar ID="toolbar" runat="server" OnButtonClick="OnToolbarButtonClick">
            <Items>
                <telerik:RadToolBarButton CommandName="Back" Text="Back" PostBack="false" />
                <telerik:RadToolBarButton CommandName="Refresh" Text="Refresh" />
                <telerik:RadToolBarDropDown Text="Tabs" />
                <telerik:RadToolBarDropDown Text="Layout">
                    <Buttons>
                        <telerik:RadToolBarButton CommandName="EditLayout" Text="Edit layout" />
                        <telerik:RadToolBarButton CommandName="LayoutOneItemInEachRow" Text="One view in a row" />
                        <telerik:RadToolBarButton CommandName="LayoutTwoItemsInEachRow" Text="Two views in a row" />
                    </Buttons>
                </telerik:RadToolBarDropDown>
                <telerik:RadToolBarButton CommandName="SetThreshold" Text="Thresholds" PostBack="false" />
                <telerik:RadToolBarButton CommandName="CustomMeasurements" Text="Custom measurements" PostBack="false" />
                <telerik:RadToolBarButton CommandName="ExportToPDF" Text="Export to PDF" />
                <telerik:RadToolBarButton CommandName="Help" Text="Help" PostBack="false" />
                <telerik:RadToolBarButton IsSeparator="true" />
                <telerik:RadToolBarButton IsSeparator="true" />
                <telerik:RadToolBarButton CommandName="AutomaticTrending" Text="Automatic trending" PostBack="false" />
            </Items>
        </telerik:RadToolBar>
        <asp:Button ID="btnRefreshLayout" runat="server" Style="display:none" OnClick="btnRefreshLayout_Click" />
    </asp:Panel>
    <ut:TabStrip ID="tabStrip" runat="server" />
    <asp:Table ID="tabsList" runat="server" />
    <uc:WebPartMenuControl ID="WebPartMenuControl" runat="server" />
    <div id="TabOptions">
        <asp:ImageButton ID="imgAddWebParts" runat="server" OnClientClick="AddViewsToTab();return false;" /><asp:Label ID="lblAddViewsToTab" runat="server" Text="Add views" />
        <asp:ImageButton ID="imgBtnEditTab" runat="server" OnClientClick="RenameTab();return false;" /><asp:Label ID="lblTabOptionEdit" runat="server" Text="Rename" />
        <asp:ImageButton ID="imgBtnMoveLeft" runat="server" OnClick="imgBtnMoveLeftTab_Click" /><asp:Label ID="lblMoveTabLeft" runat="server" Text="Move left" />
        <asp:ImageButton ID="imgBtnMoveRight" runat="server" OnClick="imgBtnMoveRightTab_Click" /><asp:Label ID="lblMoveTabRight" runat="server" Text="Move right" />
        <asp:ImageButton ID="imgBtnDeleteTab" runat="server" OnClick="imgBtnDeleteTab_Click" /><asp:Label ID="lblTabOptionDelete" runat="server" Text="Delete" />
    </div>
    <wc:AJAXWebPartManager ID="WebPartManager1" runat="server" />
    <asp:Table ID="TabsHolder" runat="server" />
    <asp:PlaceHolder ID="HiddenTabs" runat="server" />
    <asp:PlaceHolder ID="DynamicLayoutHolder" runat="server" />
    <asp:HiddenField ID="HidIsNeedToRefresh" runat="server" />
    <asp:HiddenField ID="HidSelectedTabIndex" runat="server" />
    <asp:HiddenField ID="HidTabsCount" runat="server" />
    <asp:HiddenField ID="HidActiveWebPartID" runat="server" />
    <asp:HiddenField ID="HidActiveWebPartTypeID" runat="server" />
    <asp:HiddenField ID="HidActiveWebPartTitle" runat="server" />
    <asp:HiddenField ID="HidIsTabIndexChanged" runat="server" />
    <asp:HiddenField ID="hidReportID" runat="server" />
    <telerik:RadWindowManager ID="RadWindowManager1" runat="server" />
</asp:Content>
