<%@ Control Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.Trend.CandlestickViewControl" %>
<%@ Register TagPrefix="dcwc" Namespace="Dundas.Charting.WebControl" Assembly="Dundas.Charting.WebControl" %>
<dcwc:Chart ID="Chart1" runat="server" />
