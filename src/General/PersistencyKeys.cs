/*
 * Names four persistency keys; members take implicit values 0 through 3, in declaration order.
 */
using IXVEVO.LT.Logger;
using System.Web;

namespace IXVEVO.PC.Web.UI.UserSite.General
{
    public enum PersistencyKeys
    {
        ConfirmWin,
        ConfirmVersioning,
        ConfirmJmeterVuserMessge,
        ConfirmCollateSettings,
    }
}
