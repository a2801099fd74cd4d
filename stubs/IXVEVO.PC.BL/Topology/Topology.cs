// Stand-in for the server's topology model (the preview page names the type; no member is used yet).
namespace IXVEVO.PC.LTOM.Model.DesignStudio
{
	public partial class Topology
	{
	}
}
