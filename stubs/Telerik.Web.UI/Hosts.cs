// Stand-in for the Telerik Web UI control library, written for this project from how its pages call it.
// Toolbar item values set by client script: posted under the toolbar's UniqueID as "<item index>:<value>",
// they are the item's Value when its click is raised.
using System.Collections.Specialized;
using System.Web.UI;

namespace Telerik.Web.UI
{
    public partial class RadToolBar : IPostBackDataHandler
    {
        public bool LoadPostData(string postDataKey, NameValueCollection values)
        {
            string posted = values[postDataKey];
            int colon = posted == null ? -1 : posted.IndexOf(':');
            int index;
            if (colon > 0 && int.TryParse(posted.Substring(0, colon), out index) && index >= 0 && index < Items.Count)
                Items[index].Value = posted.Substring(colon + 1);
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }
    }
}
