<%@ Page Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.RuntimeOperations.RunTimeOperations" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Run-time operations</title>
    <script type="text/javascript">
        // Copies each parameter's value into the hidden field that the server reads ("<id>_hdn").
        function frmOnExecute() {
            var form = document.forms[0];
            var fields = form.querySelectorAll('[id^="txt_"]');
            for (var i = 0; i < fields.length; i++) {
                var name = fields[i].id + '_hdn';
                var hidden = form.elements[name];
                if (!hidden) {
                    hidden = document.createElement('input');
                    hidden.type = 'hidden';
                    hidden.name = name;
                    form.appendChild(hidden);
                }
                hidden.value = fields[i].value;
            }
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Table ID="tblRunTimeOperations" runat="server">
            <asp:TableRow>
                <asp:TableCell ID="TableCell1">
                    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
                        <ContentTemplate>
                            <asp:DropDownList ID="ddOperations" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddOperations_SelectedIndexChanged" />
                            <asp:Table ID="tblParameters" runat="server">
                                <asp:TableHeaderRow>
                                    <asp:TableHeaderCell Text="Parameter" />
                                    <asp:TableHeaderCell Text="Type" />
                                    <asp:TableHeaderCell Text="Value" />
                                </asp:TableHeaderRow>
                            </asp:Table>
                            <asp:Button ID="btnExecute" runat="server" Text="Execute" OnClick="btnExecute_Click" />
                            <asp:Label ID="Label1" runat="server" Text="Return value:" />
                            <asp:TextBox ID="txtReturnValue" runat="server" ReadOnly="true" />
                        </ContentTemplate>
                    </asp:UpdatePanel>
                </asp:TableCell>
            </asp:TableRow>
        </asp:Table>
        <asp:Button ID="btnStop" runat="server" Text="Stop..." OnClick="btnStop_Click" />
        <asp:RadioButtonList ID="rblStopOptions" runat="server" Enabled="false">
            <asp:ListItem Value="0" Text="Do nothing" Selected="True" />
            <asp:ListItem Value="1" Text="Collate" />
            <asp:ListItem Value="2" Text="Collate and analyze" />
        </asp:RadioButtonList>
        <asp:CheckBox ID="cbSlashTS" runat="server" Text="Free the timeslot" Enabled="false" />
        <asp:CheckBox ID="cbStopNow" runat="server" Text="Stop now" Enabled="false" />
    </form>
</body>
</html>
