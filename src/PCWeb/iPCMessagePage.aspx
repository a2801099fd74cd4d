<%@ Page Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.IPCMessagePage" %>
<!DOCTYPE html>
<html><head runat="server"><title>Message</title></head><body><form id="form1" runat="server"><asp:Label ID="lblMessage" runat="server" /></form></body></html>
