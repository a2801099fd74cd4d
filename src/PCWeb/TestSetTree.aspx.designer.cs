namespace IXVEVO.PC.Web.UI.UserSite.PCWeb {
    
    
    public partial class TestSetsTree {
        
        /// <summary>
        /// GenericTreeView1 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::IXVEVO.PC.Web.UI.UserSite.PCWeb.GenericTreeView GenericTreeView1;
    }
}
