<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.NetworkVirtualizationSelectLocation" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="UpdatePanelLocations" runat="server">
        <ContentTemplate>
            <asp:Label ID="lblSelectVirtualLocation" runat="server" Text="Virtual location" />
            <asp:RadioButtonList ID="radioListStates" runat="server">
                <asp:ListItem Value="DoNotUse" Text="Do not use a virtual location" />
                <asp:ListItem Value="Use" Text="Use this virtual location:" />
            </asp:RadioButtonList>
            <telerik:RadGrid ID="gridLocations" runat="server" AutoGenerateColumns="false" OnNeedDataSource="GridViewControl_NeedDataSource" OnDataBound="GridViewControl_DataBound"
                OnItemCommand="GridViewControl_ItemCommand" OnSelectedIndexChanged="GridViewControl_SelectedIndexChanged">
                <ClientSettings><Selecting AllowRowSelect="true" /></ClientSettings>
                <MasterTableView DataKeyNames="ID">
                    <Columns>
                        <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Name" />
                        <telerik:GridBoundColumn UniqueName="Description" DataField="Description" HeaderText="Description" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
            <asp:HiddenField ID="HidLocationUsageEnabled" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Button ID="btnOk" runat="server" Text="OK" OnClick="btnOk_OnClick" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_OnClick" />
</asp:Content>
