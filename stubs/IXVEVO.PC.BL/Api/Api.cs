// Stand-in for the server's REST API host: its services, temp folders and configuration hooks. The REST API itself is not part of this site.
using System.IO;
using System.Web.Http;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Common.Configuration;

namespace IXVEVO.PC.API.Common.Interfaces
{
    public partial interface IConfigurePcApi
    {
        void ConfigurePcApi(HttpConfiguration configuration);
    }

    public partial interface IAuthenticationInfo
    {
        string AuthenticationPoint { get; }
    }

    public partial class PcApiConfiguration : IConfigurePcApi, IAuthenticationInfo
    {
        /// <summary>The REST API's controllers live in the server, so there are no routes to add.</summary>
        public void ConfigurePcApi(HttpConfiguration configuration)
        {
        }

        public string AuthenticationPoint
        {
            get { return "authentication-point/authenticate"; }
        }
    }
}

namespace IXVEVO.PC.API.Model.Interfaces
{
    public partial interface IPcApiFileStorage
    {
        string GetPcApiRootTempDirectory();
    }

    public partial class PcApiFileStorage : IPcApiFileStorage
    {
        public string GetPcApiRootTempDirectory()
        {
            return Path.Combine(LocalInstallation.GetRootDirectoryPath(), "orchidtmp", "PcApi");
        }
    }
}

namespace IXVEVO.PC.API.Utils
{
    public static partial class PcApiServiceRegistry
    {
        public static readonly StandInContainer Container = new StandInContainer();
    }
}

namespace PC.Internal.WebAPI.Configuration
{
    /// <summary>The server's internal web API: hosted by the server, not by this site.</summary>
    public partial class PcWebApiConfigurator
    {
        public void ConfigurePcApi(HttpConfiguration configuration)
        {
        }
    }
}

namespace IXVEVO.PC.PAL.Model.FileStorageManagemet
{
    public static partial class FileStorageHelperFunctions
    {
        public static string GetPalRootTempDirectory()
        {
            return Path.Combine(LocalInstallation.GetRootDirectoryPath(), "orchidtmp", "PAL");
        }
    }
}

namespace IXVEVO.PC
{
    /// <summary>The per-session temp folders where files are fetched for download.</summary>
    public partial class DownloadManager
    {
        private readonly string _sessionId;

        public DownloadManager(string sessionId)
        {
            _sessionId = sessionId;
        }

        public static string GetSessionLocalPath(string sessionId)
        {
            return Path.Combine(LocalInstallation.GetRootDirectoryPath(), "orchidtmp", "TempFiles", sessionId);
        }

        /// <summary>The session's folder for images (created; ends with a separator, as callers append a file name).</summary>
        public static string GetImagesTempDirectory(string sessionId)
        {
            return Directory.CreateDirectory(Path.Combine(GetSessionLocalPath(sessionId), "Images")).FullName + Path.DirectorySeparatorChar;
        }
    }
}
