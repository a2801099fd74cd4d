<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.EventLog" %>
<%@ Register TagPrefix="uc" TagName="message" Src="~/PCWeb/UC/message.ascx" %>
<%@ Register TagPrefix="uc" TagName="ItemFilterPanel" Src="~/PCWeb/ItemFilterPanel.ascx" %>
<uc:ItemFilterPanel ID="filters" runat="server" />
<asp:Panel ID="disabledPanel" runat="server"><uc:message ID="divimg1" runat="server" /></asp:Panel>
<telerik:RadGrid ID="list" runat="server" AutoGenerateColumns="false" AllowPaging="true">
    <MasterTableView DataKeyNames="Id">
        <Columns>
                <telerik:GridBoundColumn DataField="Id" HeaderText="Id" UniqueName="Id" />
                <telerik:GridBoundColumn DataField="Time" HeaderText="Time" UniqueName="Time" />
                <telerik:GridBoundColumn DataField="User" HeaderText="User" UniqueName="User" />
                <telerik:GridBoundColumn DataField="Description" HeaderText="Description" UniqueName="Description" />
        </Columns>
    </MasterTableView>
</telerik:RadGrid>
