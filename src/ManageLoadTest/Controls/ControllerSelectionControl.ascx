<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.Controls.ControllerSelectionControl" %>
<asp:Label ID="lblSelectController" runat="server" Text="Controller" />
<asp:RadioButton ID="rdBtnVirtual" runat="server" GroupName="controller" />
<asp:RadioButton ID="rdBtnActual" runat="server" GroupName="controller" />
<asp:Panel ID="panelDisabledActualHosts" runat="server">
    <telerik:RadGrid ID="grdActualHosts" runat="server" AutoGenerateColumns="false" OnNeedDataSource="grdActualHosts_NeedDataSource" OnItemCreated="grdActualHosts_ItemCreated"
        OnPreRender="grdActualHosts_PreRender" OnSortCommand="grdActualHosts_SortCommand">
        <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
        <MasterTableView DataKeyNames="ID">
            <Columns>
                <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Name" />
                <telerik:GridBoundColumn UniqueName="Location" DataField="Location" HeaderText="Location" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <asp:Label ID="grpAssociationLabel" runat="server" />
</asp:Panel>
<asp:Button ID="btnOk" runat="server" Text="OK" OnClick="btnOk_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
<site:HelpButton ID="btnHelp" runat="server" Text="Help" />
