/*
 * Two delegates, each mapping a string key to an untyped object result.
 */
namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public delegate object ControlWidthGetterDelegate(string controlKey);

    public delegate object ToolTipDelegate(string key);
}
