namespace IXVEVO.PC.Web.UI.UserSite.PCWeb {
    
    
    public partial class Perspectives : IXVEVO.PC.Web.UI.UserSite.PCWeb.Presentation.iPCViewControl {
        
        /// <summary>
        /// RadPanelBarSysytem control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::Telerik.Web.UI.RadPanelBar RadPanelBarSysytem;
        
        /// <summary>
        /// RadPanelBarUser control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::Telerik.Web.UI.RadPanelBar RadPanelBarUser;
    }
}
