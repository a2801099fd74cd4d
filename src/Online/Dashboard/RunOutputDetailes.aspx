<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.UserSite.Online.Dashboard.RunOutputDetailes" Title="Output Messages" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:UpdatePanel ID="ToolBarDisplayUpdatePanel" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <telerik:RadToolBar ID="ToolBar" runat="server" OnButtonClick="ToolBar_ButtonClick">
                <Items>
                    <telerik:RadToolBarButton runat="server" CommandName="Details" Text="Details" PostBack="false" />
                    <telerik:RadToolBarButton runat="server" CommandName="Refresh" Text="Refresh" />
                    <telerik:RadToolBarButton runat="server" CommandName="ClearAll" Text="Clear all" />
                    <telerik:RadToolBarButton runat="server" IsSeparator="true" />
                    <telerik:RadToolBarButton runat="server" PostBack="false">
                        <ItemTemplate>Type: <asp:Label ID="lblMessageType" runat="server" /> Script: <asp:Label ID="lblScriptName" runat="server" /></ItemTemplate>
                    </telerik:RadToolBarButton>
                </Items>
            </telerik:RadToolBar>
        </ContentTemplate>
    </asp:UpdatePanel>
    <telerik:RadAjaxLoadingPanel ID="RadAjaxOutputDetailesLoadingPanel" runat="server" />
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <telerik:RadGrid ID="RunOutputDetailesRadGrid" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="50" AllowCustomPaging="true" AllowSorting="true" AllowFilteringByColumn="true"
                OnSortCommand="RunOutputDetailsRadGrid_SortCommand" OnPageIndexChanged="RunOutputDetailsRadGrid_PageIndexChanged" OnItemCommand="RunOutputDetailsRadGrid_ItemCommand"
                OnNeedDataSource="RunOutputDetailsRadGrid_NeedDataSource" OnItemDataBound="RunOutputDetailsRadGrid_ItemDataBound" OnItemCreated="RunOutputDetailsRadGrid_ItemCreated">
                <MasterTableView DataKeyNames="MessageId">
                    <Columns>
                        <telerik:GridBoundColumn UniqueName="MessageId" DataField="MessageId" HeaderText="ID" />
                        <telerik:GridBoundColumn UniqueName="MessageTypeText" DataField="MessageTypeText" HeaderText="Type" />
                        <telerik:GridBoundColumn UniqueName="Time" DataField="Time" HeaderText="Time" />
                        <telerik:GridBoundColumn UniqueName="HostName" DataField="HostName" HeaderText="Load generator" />
                        <telerik:GridBoundColumn UniqueName="VuserName" DataField="VuserName" HeaderText="Vuser" />
                        <telerik:GridBoundColumn UniqueName="ScriptName" DataField="ScriptName" HeaderText="Script" />
                        <telerik:GridBoundColumn UniqueName="Action" DataField="Action" HeaderText="Action" />
                        <telerik:GridBoundColumn UniqueName="Iteration" DataField="Iteration" HeaderText="Iteration" />
                        <telerik:GridBoundColumn UniqueName="LineNum" DataField="LineNum" HeaderText="Line" />
                        <telerik:GridBoundColumn UniqueName="MessageCode" DataField="MessageCode" HeaderText="Code" />
                        <telerik:GridBoundColumn UniqueName="OutputMessage" DataField="OutputMessage" HeaderText="Message" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
            <asp:Label ID="Label1" runat="server" Text="Details:" />
            <asp:Label ID="txtMessageDetails" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <site:HelpButton ID="btnHelp" runat="server" Text="Help" />
    <asp:Button ID="_btnCancel" runat="server" Text="Close" OnClientClick="window.close();return false;" />
</asp:Content>
