<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.Online.GraphListControl" %>
<div id="graphList"></div>
