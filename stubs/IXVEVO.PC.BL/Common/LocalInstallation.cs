// Stand-in for the load-testing server's installation layout: its root and dat folders are folders of this machine named in appSettings.
using System;
using System.Configuration;
using System.IO;
using System.Web.Hosting;

namespace IXVEVO.PC.Common.Configuration
{
    public static partial class LocalInstallation
    {
        /// <summary>
        /// The environment's PC_ROOT_DIRECTORY (a site started for a test run gets its own), else appSetting
        /// "PCRootDirectory"; "~/..." is taken relative to the site.
        /// </summary>
        public static string GetRootDirectoryPath()
        {
            return Resolve(Environment.GetEnvironmentVariable("PC_ROOT_DIRECTORY") ?? ConfigurationManager.AppSettings["PCRootDirectory"] ?? "~/App_Data/pc");
        }

        /// <summary>
        /// appSetting "PCDatDirectory", by default the "dat" folder of the root, with a closing separator as its
        /// callers append file names to it; an installation without its configuration files (ltlogconf.xml,
        /// monitors/NewRelicConfiguration.xml) gets the seed's.
        /// </summary>
        public static string GetDatDirectoryPath()
        {
            var setting = ConfigurationManager.AppSettings["PCDatDirectory"];
            var dat = setting == null ? Path.Combine(GetRootDirectoryPath(), "dat") : Resolve(setting);
            Install(Path.Combine(dat, "ltlogconf.xml"), "ltlogconf.xml");
            Install(Path.Combine(dat, "monitors", "NewRelicConfiguration.xml"), "NewRelicConfiguration.xml");
            return dat + Path.DirectorySeparatorChar;
        }

        private static void Install(string path, string seedName)
        {
            if (File.Exists(path))
                return;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var seed = typeof(LocalInstallation).Assembly.GetManifestResourceStream("IXVEVO.PC.BL.Seed." + seedName))
            using (var file = File.Create(path))
                seed.CopyTo(file);
        }

        private static string Resolve(string path)
        {
            if (path.StartsWith("~/"))
            {
                var site = HostingEnvironment.ApplicationPhysicalPath ?? AppDomain.CurrentDomain.BaseDirectory;
                path = Path.Combine(site, path.Substring(2));
            }
            return Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
        }
    }
}
