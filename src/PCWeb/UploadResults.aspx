<%@ Page Language="C#" AutoEventWireup="true" Inherits="IXVEVO.PC.Web.UI.UserSite.PCWeb.UploadResults" %>
<!DOCTYPE html>
<html><head runat="server"><title>UploadResults</title></head><body><form id="form1" runat="server"></form></body></html>
