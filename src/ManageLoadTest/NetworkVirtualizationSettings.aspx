<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.NetworkVirtualizationSettings" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="NVLocationsState" runat="server">
        <ContentTemplate>
            <asp:Label ID="lblNetworkVirtualizationModeHeader" runat="server" Text="Network virtualization" />
            <asp:Label ID="spanNvOn" runat="server" Text="On" />
            <asp:Label ID="spanNvOff" runat="server" Text="Off" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelGlobalSettings" runat="server">
        <ContentTemplate>
            <asp:RadioButtonList ID="radioListStates" runat="server">
                <asp:ListItem Value="PerGroup" Selected="True" />
                <asp:ListItem Value="PerLoadGenerator" />
            </asp:RadioButtonList>
            <asp:Label ID="linkNVRuntimeSettings" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelLocations" runat="server">
        <ContentTemplate>
            <asp:Label ID="lblVirtualLocationsHeader" runat="server" Text="Virtual locations" />
            <telerik:RadToolBar ID="toolbar" runat="server" OnButtonClick="OnToolbarButtonClick">
                <Items>
                    <telerik:RadToolBarButton Text="Add" CommandName="Add" />
                    <telerik:RadToolBarButton Text="Edit" CommandName="Edit" />
                    <telerik:RadToolBarButton Text="Import" CommandName="Import" PostBack="false" />
                    <telerik:RadToolBarButton Text="Duplicate" CommandName="Duplicate" />
                    <telerik:RadToolBarButton Text="Rename" CommandName="Rename" />
                    <telerik:RadToolBarButton Text="Delete" CommandName="Delete" />
                </Items>
            </telerik:RadToolBar>
            <telerik:RadGrid ID="gridLocations" runat="server" AutoGenerateColumns="false" AllowMultiRowSelection="true" OnNeedDataSource="GridViewControl_NeedDataSource"
                OnItemCreated="GridViewControl_ItemCreated" OnItemCommand="GridViewControl_ItemCommand" OnUpdateCommand="GridViewControl_Command" OnSelectedIndexChanged="GridViewControl_SelectedIndexChanged">
                <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
                <MasterTableView DataKeyNames="ID">
                    <Columns>
                        <telerik:GridTemplateColumn UniqueName="SelectionColumn"><HeaderTemplate><asp:CheckBox ID="chkAll" runat="server" /></HeaderTemplate></telerik:GridTemplateColumn>
                        <telerik:GridTemplateColumn UniqueName="Icon" />
                        <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Name" />
                        <telerik:GridBoundColumn UniqueName="Description" DataField="Description" HeaderText="Description" />
                        <telerik:GridTemplateColumn UniqueName="EditColumn">
                            <EditItemTemplate>
                                <asp:TextBox ID="txtNewName" runat="server" Text='<%# Eval("Name") %>' />
                                <asp:TextBox ID="txtNewDescription" runat="server" Text='<%# Eval("Description") %>' />
                            </EditItemTemplate>
                        </telerik:GridTemplateColumn>
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
            <asp:HiddenField ID="hidModifiedLocationXML" runat="server" OnValueChanged="hidModifiedLocationXML_ValueChanged" />
            <asp:HiddenField ID="hidModifiedConfigXML" runat="server" OnValueChanged="hidModifiedConfigXML_ValueChanged" />
            <asp:HiddenField ID="hidLocationMode" runat="server" />
            <asp:HiddenField ID="hidIsLocationAssigned" runat="server" />
            <asp:HiddenField ID="hidNumOfImportedLocations" runat="server" />
            <asp:HiddenField ID="hidNvState" runat="server" />
            <asp:HiddenField ID="HidNewLocationId" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelActions" runat="server">
        <ContentTemplate>
            <site:HelpButton ID="HelpButton1" runat="server" Text="Help" />
            <asp:Label ID="lblMainMessage" runat="server" />
            <asp:Button ID="btnOk" runat="server" Text="OK" OnClick="btnOk_OnClick" />
            <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="GetRadWindow().Close();return false;" />
            <asp:Button ID="btnRefresh" runat="server" OnClick="btnRefresh_OnClick" style="display:none" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
