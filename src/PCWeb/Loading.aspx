<%@ Page Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.Loading" %>
<!DOCTYPE html>
<html><head runat="server"><title>Loading</title></head><body><form id="form1" runat="server"><asp:Label ID="lblLoading" runat="server" /></form></body></html>
