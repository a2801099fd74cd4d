<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Rendezvous" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:Panel ID="PanelRendezvous" runat="server">
        <asp:UpdatePanel ID="toolbarPanel" runat="server">
            <ContentTemplate>
                <telerik:RadToolBar ID="rendezvousToolbar" runat="server" OnButtonClick="rendezvousToolbar_ButtonClick">
                    <Items>
                        <telerik:RadToolBarButton ID="toolSelectAll" runat="server" Text="Select all" CommandName="SELECTALL" PostBack="false" />
                        <telerik:RadToolBarButton ID="toolSelectNone" runat="server" Text="Select none" CommandName="SELECTNONE" PostBack="false" />
                        <telerik:RadToolBarButton ID="toolInvert" runat="server" Text="Invert" CommandName="INVERT" PostBack="false" />
                        <telerik:RadToolBarButton ID="toolEnable" runat="server" Text="Enable" CommandName="ENABLE" />
                        <telerik:RadToolBarButton ID="toolDisable" runat="server" Text="Disable" CommandName="DISABLE" />
                        <telerik:RadToolBarButton ID="toolRelease" runat="server" Text="Release" CommandName="RELEASE" Visible="false" />
                    </Items>
                </telerik:RadToolBar>
                <telerik:RadGrid ID="list" runat="server" AutoGenerateColumns="false" AllowMultiRowSelection="true" OnNeedDataSource="list_NeedDataSource">
                    <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
                    <MasterTableView>
                        <Columns>
                            <telerik:GridBoundColumn UniqueName="NAME" DataField="NAME" HeaderText="Rendezvous" />
                            <telerik:GridBoundColumn UniqueName="STATUS" DataField="STATUS" HeaderText="Status" />
                            <telerik:GridBoundColumn UniqueName="SCRIPTS" DataField="SCRIPTS" HeaderText="Scripts" />
                        </Columns>
                    </MasterTableView>
                </telerik:RadGrid>
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:Label ID="Label1" runat="server" Text="Policy" />
        <table id="tblPolicy" runat="server">
            <tr>
                <td><asp:Label ID="lbl" runat="server" Text="Release when" /></td>
                <td><asp:TextBox ID="txtNum" runat="server" AutoPostBack="true" /></td>
                <td><telerik:RadComboBox ID="ddlRendezvousType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="OnRendezvousTypeChanged" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblTimeOut" runat="server" Text="Timeout between Vusers:" /></td>
                <td><asp:TextBox ID="txtTimeOutSeconds" runat="server" AutoPostBack="true" /></td>
                <td><asp:Label ID="lblSeconds" runat="server" Text="seconds" /></td>
            </tr>
        </table>
        <asp:Panel ID="pnlExtender" runat="server" />
    </asp:Panel>
    <asp:Panel ID="PanelScriptError" runat="server" Visible="false">
        <asp:Image ID="imgFailure" runat="server" />
        <asp:Label ID="lblOperationCompleted2" runat="server" Text="The rendezvous points can't be shown." />
        <asp:Label ID="lblFailureStatus" runat="server" />
        <telerik:RadGrid ID="MissingScriptsGrid" runat="server" AutoGenerateColumns="false" Visible="false">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn UniqueName="ID" DataField="ID" HeaderText="ID" />
                    <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Script" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <asp:Label ID="lblFailureMessage" runat="server" Text="These scripts have no content:" />
        <asp:Label ID="lblFailureMessage2" runat="server" />
        <asp:Label ID="lblFailureMessage3" runat="server" />
    </asp:Panel>
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <asp:Button ID="btnSave" runat="server" Text="OK" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
    <asp:Button ID="btnRefresh" runat="server" style="display:none" />
</asp:Content>
