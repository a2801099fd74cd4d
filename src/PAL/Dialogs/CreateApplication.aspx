<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.PAL.Dialogs.CreateApplication" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanel" runat="server">
        <ContentTemplate>
            <telerik:RadToolBar ID="toolbar" runat="server" OnButtonClick="OnToolbarButtonClick">
                <Items>
                    <telerik:RadToolBarButton CommandName="Create" Text="Create" PostBack="false" />
                    <telerik:RadToolBarButton CommandName="Refresh" Text="Refresh" />
                    <telerik:RadToolBarButton CommandName="Edit" Text="Edit" />
                    <telerik:RadToolBarButton CommandName="Delete" Text="Delete" />
                </Items>
            </telerik:RadToolBar>
            <telerik:RadGrid ID="applicationList" runat="server" AutoGenerateColumns="false" OnItemCommand="RadGrid_ItemCommand" OnSelectedIndexChanged="ItemSelected">
                <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
                <MasterTableView>
                    <Columns>
                        <telerik:GridBoundColumn UniqueName="Id" DataField="Id" HeaderText="ID" />
                        <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Name" />
                        <telerik:GridBoundColumn UniqueName="Description" DataField="Description" HeaderText="Description" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
            <asp:Label ID="errorLabel" runat="server" ForeColor="Red" />
            <asp:Label ID="lblTitle" runat="server" Text="Application" />
            <asp:Panel ID="panelCreateNewApp" runat="server" CssClass="popupContent">
                <asp:Label ID="lblName" runat="server" Text="Name:" />
                <asp:TextBox ID="txtName" runat="server" MaxLength="255" />
                <ajaxToolkit:FilteredTextBoxExtender ID="filterName" runat="server" TargetControlID="txtName" />
                <asp:Label ID="lblDesc" runat="server" Text="Description:" />
                <asp:TextBox ID="txtDesc" runat="server" TextMode="MultiLine" />
                <ajaxToolkit:FilteredTextBoxExtender ID="filterDesc" runat="server" TargetControlID="txtDesc" />
                <asp:Label ID="lblCreateMessagesTitle" runat="server" />
                <asp:Label ID="lblCreateMessages" runat="server" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtName" ErrorMessage="A name is required." Display="Dynamic" />
                <site:HelpButton ID="HelpButton1" runat="server" Text="Help" />
                <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
                <asp:Button ID="Button1" runat="server" Text="Cancel" CausesValidation="false" OnClientClick="$('.popupContent').css('display', 'none');return false;" />
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Button ID="btnCancel" runat="server" Text="Close" CausesValidation="false" OnClientClick="GetRadWindow().Close();return false;" />
</asp:Content>
