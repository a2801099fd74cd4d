namespace IXVEVO.PC.Web.UI.UserSite.PCWeb {
    
    
    public partial class BlankTopology {
    }
}
