<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.AgileTestDesigner.Validation" %>
<asp:Label ID="lblPostRunActions" runat="server" Text="After the run:" />
<input type="radio" id="RadioNoCollate" name="postRunAction" runat="server" /> Do not collate
<input type="radio" id="RadioCollate" name="postRunAction" runat="server" checked="true" /> Collate results
<input type="radio" id="RadioCollateAndAnalyze" name="postRunAction" runat="server" /> Collate and analyze results
<asp:Label ID="lblTestValidation" runat="server" Text="Validation:" />
<telerik:RadGrid ID="validityTable" runat="server" AutoGenerateColumns="false" OnNeedDataSource="GetInvalidity" OnItemCreated="OnValidityGridItemCreated">
    <MasterTableView>
        <Columns>
            <telerik:GridTemplateColumn UniqueName="Icon">
                <ItemTemplate><img src="<%# GetErrorImage(Eval("Level")) %>" alt="" /></ItemTemplate>
            </telerik:GridTemplateColumn>
            <telerik:GridBoundColumn DataField="Level" HeaderText="Level" UniqueName="Level" />
            <telerik:GridBoundColumn DataField="Reason" HeaderText="Reason" UniqueName="Reason" />
        </Columns>
    </MasterTableView>
</telerik:RadGrid>
<asp:Button ID="btnSaveNRun" runat="server" Text="Save and Run" OnClick="btnSaveNRun_Click" />
<asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
<asp:Button ID="btnClose" runat="server" Text="Close" OnClientClick="window.close();return false;" />
