// Stand-in for the Telerik Web UI control library, written for this project from how its pages call it: a validator may check a combo's text.
using System.Web.UI;

namespace Telerik.Web.UI
{
    [ValidationProperty("Text")]
    public partial class RadComboBox
    {
    }
}
