/*
 * Three rendezvous kinds with explicit values 0 to 2; each Description holds an identifier string
 * prefixed "RendezvousType_", not the member name itself.
 */
using System.ComponentModel;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    public enum RendezvousType
    {
        [Description("RendezvousType_VusersPercentage")]
        VusersPercentage = 0,

        [Description("RendezvousType_RunningVusersPercentage")]
        RunningVusersPercentage = 1,

        [Description("RendezvousType_VusersNumber")]
        VusersNumber = 2
    };
}
