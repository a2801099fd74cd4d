<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.ManageLoadTest.WorkloadType" %>
<asp:ImageButton ID="imgBtnSimpleByLT" runat="server" AlternateText="Basic schedule, by test" OnClientClick="return false;" />
<asp:Label ID="Label1" runat="server" Text="Basic schedule, by test" />
<asp:Panel ID="simpleVuserMode" runat="server">
    <input type="radio" id="chkSimpleByLTByNumber" name="simpleVuserMode" runat="server" /> By number
    <input type="radio" id="chkSimpleByLTByPrecentage" name="simpleVuserMode" runat="server" /> By percentage
</asp:Panel>
<asp:ImageButton ID="imgBtnSimpleByGroup" runat="server" AlternateText="Basic schedule, by group" OnClientClick="return false;" />
<asp:Label ID="Label2" runat="server" Text="Basic schedule, by group" />
<asp:ImageButton ID="imgBtnComplexByLT" runat="server" AlternateText="Real-world schedule, by test" OnClientClick="return false;" />
<asp:Label ID="Label3" runat="server" Text="Real-world schedule, by test" />
<asp:Panel ID="complexVuserMode" runat="server">
    <input type="radio" id="chkComplexByLTByNumber" name="complexVuserMode" runat="server" /> By number
    <input type="radio" id="chkComplexByLTByPrecentage" name="complexVuserMode" runat="server" /> By percentage
</asp:Panel>
<asp:ImageButton ID="imgBtnComplexByGroup" runat="server" AlternateText="Real-world schedule, by group" OnClientClick="return false;" />
<asp:Label ID="Label4" runat="server" Text="Real-world schedule, by group" />
<site:HelpButton ID="HelpButton1" runat="server" Text="Help" />
<asp:Button ID="btnOk" runat="server" Text="OK" OnClick="btnOk_Click" />
<asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClientClick="return false;" />
<asp:HiddenField ID="hidPercentageMode" runat="server" />
<asp:HiddenField ID="hidSchedulerType" runat="server" />
<asp:HiddenField ID="hidTmpSchedulerType" runat="server" />
