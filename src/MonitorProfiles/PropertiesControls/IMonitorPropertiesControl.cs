/*
 * Contract for monitor property controls, with paired LoadProperties and StoreProperties
 * operations.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

namespace IXVEVO.PC.Web.UI.UserSite.MonitorProfiles.PropertiesControls
{
    public interface IMonitorPropertiesControl
    {
        void LoadProperties();

        void StoreProperties();
    }
}
