<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs.SetThreshold" %>
<%@ Register TagPrefix="uc" TagName="ColorPicker" Src="~/Common/ColorPicker.ascx" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanellist" runat="server">
        <ContentTemplate>
            <asp:HiddenField ID="EmptyControl" runat="server" />
            <ajaxToolkit:ModalPopupExtender ID="MPEColorPicker" runat="server" TargetControlID="EmptyControl" PopupControlID="PanelColorPickerControl" />
            <asp:Panel ID="PanelColorPickerControl" runat="server" Style="display:none"><uc:ColorPicker ID="ColorPickerControl" runat="server" /></asp:Panel>
            <asp:Table ID="list" runat="server" CssClass="ListStyle" Width="100%" />
            <asp:Label ID="lblErrMsg" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="ButtonsUpdatePanel" runat="server">
        <ContentTemplate>
            <div class="DialogButtons">
                <site:HelpButton ID="HelpButton1" runat="server" Text="Help" />
                <asp:Button ID="btnOK" runat="server" Text="OK" OnClick="btnOK_Click" />
                <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnResotre_Click" />
                <asp:Button ID="btnRefreshLayout" runat="server" Style="display:none" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
