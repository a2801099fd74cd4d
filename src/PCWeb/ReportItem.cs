/*
 * Immutable name and URL pair, set once in the constructor.
 */
namespace IXVEVO.PC.Web.UI.UserSite.PCWeb
{
    public class ReportItem
    {
        public ReportItem(string name, string url)
        {
            Name = name;
            Url = url;
        }

        public string Name { get; private set; }
        public string Url { get; private set; }
    }
}
