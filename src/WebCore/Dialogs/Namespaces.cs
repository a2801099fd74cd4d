// A namespace that the dialogs import with "using" and use nothing from. It is declared here, in the site, because
// in the server stand-in it would hide IXVEVO.PC.Common from code inside IXVEVO.PC.Web.
namespace IXVEVO.PC.Web.Common { }
