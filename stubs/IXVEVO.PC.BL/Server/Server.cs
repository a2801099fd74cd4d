// Stand-in for the server's settings, sign-in presenter, culture and mail services.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.LTOM.Model.Model.Security;
using IXVEVO.PC.Security.SSO;

namespace IXVEVO.PC.BL.StandIn
{
    public partial class ProjectRecord
    {
        public int Id { get; set; }
        public string Domain { get; set; }
        public string Name { get; set; }
    }

    public partial class ServerSeed
    {
        public string QCUrl = "";
        public string Culture = "en-US";
        public string AdminEmails = "";
        public List<ProjectRecord> Projects = new List<ProjectRecord>();
    }

    public static partial class ServerData
    {
        public static ServerSeed Data
        {
            get { return StandInData.Get<ServerSeed>("server"); }
        }
    }
}

namespace IXVEVO.PC.BL.Server
{
    public partial class ServerSettings
    {
        public string QCUrl { get; set; }
    }

    public partial interface IServerBL
    {
        ServerSettings GetServerSettings();
    }

    public partial class ServerBL : IServerBL
    {
        public ServerSettings GetServerSettings()
        {
            return new ServerSettings { QCUrl = ServerData.Data.QCUrl };
        }
    }
}

namespace IXVEVO.PC.LTOM.Model.Model.Security
{
    public enum LoginResult
    {
        Success,
        Failed,
        UserNotInProject
    }
}

namespace IXVEVO.PC.Web.Presentation.Impl
{
    /// <summary>Signs a user in to a domain and project of the stand-in (user names of Seed/users.json; passwords are not kept).</summary>
    public partial class LoginPresenter
    {
        private readonly string _serverUrl;

        public LoginPresenter(string serverUrl)
        {
            _serverUrl = serverUrl;
        }

        public bool IsMultiLabProject
        {
            get
            {
                bool value;
                return bool.TryParse(ConfigurationManager.AppSettings["IsMultiLabProject"], out value) && value;
            }
        }

        public LoginResult Authenticate(string userName, string password)
        {
            var user = UserDirectory.Find(userName);
            if (user == null)
                return LoginResult.Failed;
            var context = AppContext.Current ?? new AppContext { ContextId = Guid.NewGuid() };
            context.UserName = user.Name;
            context.AuthenticationToken = Security.SSO.SSOWrapper.Instance.CreateToken(Security.SSO.SSOWrapper.Integration.PCSUserSite, user.Name);
            context.UriPrefix = _serverUrl;
            AppContext.Current = context;
            return LoginResult.Success;
        }

        public LoginResult AuthenticateExternalMode(string headerValue, string headerName)
        {
            return Authenticate(headerValue, null);
        }

        public IEnumerable<string> GetDomains(string userName)
        {
            lock (StandInData.Sync)
                return ServerData.Data.Projects.Select(p => p.Domain).Distinct().ToList();
        }

        public IEnumerable<string> GetProjects(string domain)
        {
            lock (StandInData.Sync)
                return ServerData.Data.Projects.Where(p => p.Domain == domain).Select(p => p.Name).ToList();
        }

        public LoginResult Login(string domain, string project)
        {
            if (!GetProjects(domain).Contains(project) || AppContext.Current == null)
                return LoginResult.UserNotInProject;
            AppContext.Current.Domain = domain;
            AppContext.Current.Project = project;
            AppContext.Current.SessionToken = Guid.NewGuid().ToString("N");
            return LoginResult.Success;
        }

        public string GetLoginResultMessage(LoginResult result)
        {
            return result == LoginResult.UserNotInProject ? "The user is not a member of this project." : "Invalid user name or password.";
        }
    }
}

namespace IXVEVO.PC.Common.Utils
{
    public static partial class ServerCulture
    {
        /// <summary>The culture the server is set to (Seed/server.json), or null when it names none.</summary>
        public static CultureInfo GetCulture()
        {
            var name = ServerData.Data.Culture;
            return string.IsNullOrEmpty(name) ? null : new CultureInfo(name);
        }
    }
}

namespace IXVEVO.PC.Services.ReportingEx
{
    public static partial class ReportsRemoteProvider
    {
        /// <summary>The projects of the current domain: columns PROJECTID and PROJECT.</summary>
        public static DataTable GetProjects()
        {
            var table = new DataTable("Projects");
            table.Columns.Add("PROJECTID", typeof(int));
            table.Columns.Add("PROJECT", typeof(string));
            var domain = AppContext.Current == null ? null : AppContext.Current.Domain;
            lock (StandInData.Sync)
                foreach (var project in ServerData.Data.Projects.Where(p => domain == null || p.Domain == domain || domain == "DEFAULT"))
                    table.Rows.Add(project.Id, project.Name);
            return table;
        }
    }
}

namespace IXVEVO.PC.Web.UI.Mail
{
    /// <summary>Stand-in for the server's mail service: "sends" by appending the message to &lt;root&gt;\orchidtmp\mail\outbox.txt.</summary>
    public partial class MailService
    {
        public static string AdminEmails
        {
            get { return ConfigurationManager.AppSettings["AdminEmails"] ?? ServerData.Data.AdminEmails; }
        }

        public static bool IsSMTPServerDefined
        {
            get { return !string.IsNullOrEmpty(ConfigurationManager.AppSettings["SMTPServer"]); }
        }

        public static string OutboxPath
        {
            get { return Path.Combine(Common.Configuration.LocalInstallation.GetRootDirectoryPath(), "orchidtmp", "mail", "outbox.txt"); }
        }

        public void Send(string id, string message, string stackTrace)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(OutboxPath));
            File.AppendAllText(OutboxPath, string.Format("To: {0}{4}Id: {1}{4}{2}{4}{3}{4}.{4}", AdminEmails, id, message, stackTrace, Environment.NewLine));
        }
    }
}
