using System.Web.Services;
using Telerik.Web.UI;

namespace IXVEVO.PC.Web.UI.UserSite.Services
{
	/// <summary>
	/// Loads the children of a node of the generic data-set tree (PALDataSetsGenericTree) from the
	/// data sets as they are, with the node types and expanded nodes that the tree kept in the
	/// session when it was drawn.
	/// </summary>
	[WebService(Namespace = "http://software.example/PerformanceCenter/")]
	[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
	[System.Web.Script.Services.ScriptService]
	public class PALDatasetsService : WebService
	{
		/// <summary>The children of the expanded node (by its "node-unique", "type:id").</summary>
		[WebMethod(true)]
		public RadTreeNodeData[] LoadPALDatasetsNodes(RadTreeNodeData node, object context)
		{
			if (TypedSession.PALDatasetNodes == null || node == null)
				return new RadTreeNodeData[0];
			TypedSession.PALDatasetNodes.MergePreservingExpandInformation(new NodesContainer(TypedSession.iPCPresenter.GetPALDataSetPresenter().GetPALDatasetsNodes(), null, null));
			return TypedSession.PALDatasetNodes.GetNodes(node);
		}
	}
}
