/*
 * Lets a page opt into keeping its state in session: the adapter returns a
 * SessionPageStatePersister only for page classes marked with the attribute, inherited ones
 * included.
 */
using System.Web.UI;
using System.Web.UI.Adapters;
using System;
using System.Linq;

namespace IXVEVO.PC.Web.UI
{
    public class ViewStateInSessionAttribute : Attribute
    {
    }

    public class PageStateAdapter : PageAdapter
    {
        public override PageStatePersister GetStatePersister()
        {
            if (Page.GetType().GetCustomAttributes(true).Any(a => a is ViewStateInSessionAttribute))
            {
                return new SessionPageStatePersister(Page);
            }

            return base.GetStatePersister();
        }
    }
}
