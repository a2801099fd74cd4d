<%@ Page Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.License.LicensesDetails" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>License details</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblLicensesDetailsHrader" runat="server" Text="License details" />
        <telerik:RadGrid ID="gridLicensesDetails" runat="server" AutoGenerateColumns="false" OnNeedDataSource="getLicensesDetails">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn UniqueName="Name" DataField="Name" HeaderText="Name" />
                    <telerik:GridBoundColumn UniqueName="Type" DataField="Type" HeaderText="Type" />
                    <telerik:GridBoundColumn UniqueName="Host" DataField="Host" HeaderText="Host" />
                    <telerik:GridBoundColumn UniqueName="StartDate" DataField="StartDate" HeaderText="Start" DataFormatString="{0:d}" />
                    <telerik:GridBoundColumn UniqueName="ExpirationDate" DataField="ExpirationDate" HeaderText="Expiration" DataFormatString="{0:d}" />
                    <telerik:GridBoundColumn UniqueName="Capacity" DataField="Capacity" HeaderText="Capacity" />
                    <telerik:GridBoundColumn UniqueName="Vusers" DataField="Vusers" HeaderText="Vusers" />
                    <telerik:GridBoundColumn UniqueName="ConcurrentRuns" DataField="ConcurrentRuns" HeaderText="Concurrent runs" />
                    <telerik:GridBoundColumn UniqueName="FacotryLicense" DataField="FacotryLicense" HeaderText="Key" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <asp:Button ID="btnExportToExcel" runat="server" Text="Export to Excel" OnClick="btnExportToExcel_Click" />
        <asp:Button ID="btnClose" runat="server" Text="Close" OnClientClick="window.close();return false;" />
    </form>
</body>
</html>
