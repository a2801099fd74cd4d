using System;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.GeneralSettings;
using IXVEVO.PC.BL.Hosts;
using IXVEVO.PC.LTEM.Utils;
using IXVEVO.PC.PCS;
using IXVEVO.PC.RTS.BL;
using IXVEVO.PC.Trending.Business.ProjectManagment;
using IXVEVO.PC.Web.UI.UserSite.Images;

namespace IXVEVO.PC.Web.UI.UserSite.Hosts
{
    /// <summary>
    /// Converts a business-layer host into the Host type used by PCS and tells whether a host comes
    /// from the cloud. ConvertBlHostToPCSHost copies the names and login fields as they are and
    /// turns the listener name "None" into an empty string. It sets the installation type through
    /// GetHostInstallationType.
    /// </summary>
    public static class HostUtils
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(HostUtils));

        /// <summary>
        /// Converts host from BL Format to PCS format.
        /// </summary>
        /// <param name="blHost">The BL foratted host.</param>
        /// <returns>Host in PCS format.</returns>
        internal static Host ConvertBlHostToPCSHost(IHost blHost)
        {
            _logger.Entry("ConvertBlHostToPCSHost");
            _logger.Debug(() => String.Format("blHost parameter = {0}", blHost == null ? "NULL" : blHost.Name));
            Host host = new Host
                            {
                                HostName = blHost.Name, 
                                LogicalName = blHost.LogicalName, 
                                IsOFW = blHost.IsOFW, 
                                LoginUser = blHost.UserName, 
                                LoginPassword = blHost.Password, 
                                LoginDomain = blHost.Domain
                            };

            // set MiListner
            host.MIListener = (blHost.MIListnerName == "None") ? string.Empty : blHost.MIListnerName;

            // set installation Type
            host.Installation = GetHostInstallationType(blHost);

            _logger.Exit("ConvertBlHostToPCSHost");
            return host;
        }

        /// <summary>
        /// The installation text is matched exactly and case-sensitively. Any other value,
        /// including null, maps to WindowsTopaz.
        /// </summary>
        private static HostInstallationType GetHostInstallationType(IHost blHost)
        {
            switch (blHost.Installation)
            {
                case "Unix Load Generator":
                    return HostInstallationType.UnixLoadGenerator;
                case "Windows Standalone LG":
                    return HostInstallationType.WindowLoadGenerator;
                default:
                    return HostInstallationType.WindowsTopaz;
            }
        }

        /// <summary>
        /// True only when Source equals "Cloud" in exactly that case.
        /// </summary>
        public static bool IsCloudLG(IHost host)
        {
            return host.Source == "Cloud";
        }
    }
}
