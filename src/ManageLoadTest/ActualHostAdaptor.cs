/*
 * Builds a display copy of an ActualHost: identity, purpose and location fields are copied from
 * the given host, and four extra string properties carry its state, its run-time status and the
 * HTML icons for both. One constructor looks the host up by ID through the session's hosts
 * presenter. The other takes a business-layer host directly, turns its enum values into
 * descriptions, and then asks the presenter for the icons. When no host is found or given, the
 * four extra properties stay null.
 */
using IXVEVO.PC.LTOM.Model;
using Newtonsoft.Json;
using System.Xml.Serialization;
using System.Web;

namespace IXVEVO.PC.Web.UI.UserSite.ManageLoadTest
{
    internal class ActualHostAdaptor : ActualHost {

        public ActualHostAdaptor(ActualHost host) {
            ID = host.ID;
            Name = host.Name;
            Purpose = host.Purpose;
            RealPurposes = host.RealPurposes;
            Location = host.Location;
            VirtualLocationName = host.VirtualLocationName;


            // The presenter already returns display strings and HTML here, so they are copied as
            // they are.
            IXVEVO.PC.Web.Model.Api.IHost hostFetch = TypedSession.iPCPresenter.GetHostsPresenter().GetHost(host.ID);

            if (hostFetch != null) {
                Status = hostFetch.RunTimeState;
                State = hostFetch.State;
                StateHtml = hostFetch.StateHtml;
                RunTimeStateHtml = hostFetch.RunTimeStateHtml;
            }

        }





        public ActualHostAdaptor(ActualHost actualHost, IXVEVO.PC.BL.Hosts.IHost host) {
            ID = actualHost.ID;
            Name = actualHost.Name;
            Purpose = actualHost.Purpose;
            RealPurposes = actualHost.RealPurposes;
            Location = actualHost.Location;
            VirtualLocationName = actualHost.VirtualLocationName;

            if (host != null) {
                Status = IXVEVO.PC.BL.Api.EnumHelper.GetDescription(host.RunTimeState);
                State = IXVEVO.PC.BL.Api.EnumHelper.GetDescription(host.State);

                RunTimeStateHtml = IXVEVO.PC.Web.UI.UserSite.TypedSession.iPCPresenter.GetHostsPresenter().GetHostRunTimeStateIcon(IXVEVO.PC.BL.Api.EnumHelper.GetDescription(host.RunTimeState));
                StateHtml = IXVEVO.PC.Web.UI.UserSite.TypedSession.iPCPresenter.GetHostsPresenter().GetHostStateIcon(IXVEVO.PC.BL.Api.EnumHelper.GetDescription(host.State));
            }
        }

        public string State { get; private set; }

        public string StateHtml { get; private set; }

        public string Status { get; private set; }

        public string RunTimeStateHtml { get; private set; }
    }


}
