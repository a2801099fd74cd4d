<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.SetThreshold" %>
<%@ Register TagPrefix="uc" TagName="ColorPicker" Src="~/Common/ColorPicker.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:HiddenField ID="EmptyControl" runat="server" />
    <ajaxToolkit:ModalPopupExtender ID="MPEColorPicker" runat="server" TargetControlID="EmptyControl" PopupControlID="PanelColorPickerControl" />
    <asp:Panel ID="PanelColorPickerControl" runat="server" Style="display:none"><uc:ColorPicker ID="ColorPickerControl" runat="server" /></asp:Panel>
    <asp:UpdatePanel ID="UpdatePanellist" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:Label ID="lblNote" runat="server" />
            <asp:Table ID="list" runat="server" />
            <asp:Label ID="lblErrMsg" runat="server" />
            <asp:Button ID="btnRefreshLayout" runat="server" Text="Restore" OnClick="btnResotre_Click" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
