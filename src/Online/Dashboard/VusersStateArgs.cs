/*
 * Event data with a VusersOperationType and a VusersNum, both settable only within the assembly.
 */
using IXVEVO.PC.Online.Model;
using System;

namespace IXVEVO.PC.Web.UI.UserSite.Online.Dashboard
{
    public class VusersStateArgs : EventArgs
    {
        public VusersOperationType OperationType { get; internal set; }
        public short VusersNum { get; internal set; }
    }
}
