<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Templates/CleanAjaxTemplate.Master" Inherits="IXVEVO.PC.Web.UI.Online.PreRunScreen" Title="Online" %>
<asp:Content ContentPlaceHolderID="PageContent" runat="server">
    <asp:HiddenField ID="hidRunID" runat="server" />
    <asp:HiddenField ID="hidQcRunID" runat="server" />
    <asp:HiddenField ID="hidLoadTestID" runat="server" />
    <asp:HiddenField ID="hidTopolgyID" runat="server" />
    <script type="text/javascript">
        function onPreRunScreenLoad() {
            var value = function (id) { return document.getElementById('<%= hidRunID.ClientID %>'.replace('hidRunID', id)).value; };
            window.location.replace('RunScreen.aspx?runID=' + value('hidRunID') + '&loadtestID=' + value('hidLoadTestID') + '&topologyID=' + value('hidTopolgyID')
                + '&w=' + document.documentElement.clientWidth + '&h=' + document.documentElement.clientHeight);
        }
    </script>
</asp:Content>
