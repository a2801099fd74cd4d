<%@ Page Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.BlankTopology" %>
<!DOCTYPE html>
<html><head runat="server"><title>BlankTopology</title></head><body><form id="form1" runat="server"></form></body></html>
