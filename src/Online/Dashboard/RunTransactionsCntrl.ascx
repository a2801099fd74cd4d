<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.Online.RunTransactionsCntrl" %>
<div id="transactions"></div>
