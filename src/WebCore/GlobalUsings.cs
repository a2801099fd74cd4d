// Pages inside IXVEVO.PC.Web.UI.UserSite name PageBase bare, while the root pages import it from IXVEVO.PC.Web.UI.Core: one class serves both.
global using PageBase = IXVEVO.PC.Web.UI.Core.PageBase;
