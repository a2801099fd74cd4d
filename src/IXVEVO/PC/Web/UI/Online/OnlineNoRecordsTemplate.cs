using System.Web.UI;
using System.Web.UI.WebControls;
using IXVEVO.PC.Web.UI.Common;

namespace IXVEVO.PC.Web.UI.Online
{
    /// <summary>
    /// This is a by design behavior of Telerik Grids UI based on the sense they needs the instantiated templates in runtime. 
    /// I  created this template class to handle different cases if the Grid datasource has records (for example Transaction and Services data) or if the 
    /// datasource don't have records (for example errors and warnings). The answer of the Telerik Team can be found in the following link:
    /// http://www.telerik.com/forums/placeholder-inside-norecordstemplate
    /// 
    /// June 23, 2013 that's why added an intance of this class to determine if the host is empty or not to handle different cases on the template.
    /// </summary>
    public class OnlineNoRecordsTemplate : ITemplate
    {
        /// <summary>
        /// Fixed at construction; it decides which message every later instantiation of this
        /// template shows.
        /// </summary>
        private bool _isEmptyData;
        private Label NoRecordsLabel;

        /// <summary>
        /// September 16, 2013 added isEmpty property to know if there is records on the grid(table)
        /// created for online run.
        /// </summary>
        /// <param name="isEmpty"></param>
        public OnlineNoRecordsTemplate(bool isEmpty)
        {
            _isEmptyData = isEmpty;
        }

        /// <summary>
        /// The grid calls this whenever it renders its empty state, so the label is rebuilt each
        /// time. The container's page must be a PageBase, because the text is translated through
        /// it.
        /// </summary>
        public void InstantiateIn(System.Web.UI.Control container)
        {
            NoRecordsLabel = new Label();
            NoRecordsLabel.ID = "NoRecordsLabel";
            
            // True gives the "no records" text, false the "loading" text.
            if (_isEmptyData)
                NoRecordsLabel.Text = (container.Page as PageBase).Translate("NoRecordsToDisplay");
            else
                NoRecordsLabel.Text = (container.Page as PageBase).Translate("LoadingRecords");

            container.Controls.Add(NoRecordsLabel);
        }

    }
}
