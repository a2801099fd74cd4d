// Stand-in for the load-testing server's installation layout: its root and dat folders are folders of this machine named in appSettings.
using System;
using System.Configuration;
using System.IO;
using System.Web.Hosting;

namespace IXVEVO.PC.Common.Configuration
{
    public static partial class LocalInstallation
    {
        /// <summary>appSetting "PCRootDirectory"; "~/..." is taken relative to the site.</summary>
        public static string GetRootDirectoryPath()
        {
            return Resolve(ConfigurationManager.AppSettings["PCRootDirectory"] ?? "~/App_Data/pc");
        }

        /// <summary>appSetting "PCDatDirectory", by default the "dat" folder of the root; an installation without ltlogconf.xml gets the seed's.</summary>
        public static string GetDatDirectoryPath()
        {
            var setting = ConfigurationManager.AppSettings["PCDatDirectory"];
            var dat = setting == null ? Path.Combine(GetRootDirectoryPath(), "dat") : Resolve(setting);
            var conf = Path.Combine(dat, "ltlogconf.xml");
            if (!File.Exists(conf))
            {
                Directory.CreateDirectory(dat);
                using (var seed = typeof(LocalInstallation).Assembly.GetManifestResourceStream("IXVEVO.PC.BL.Seed.ltlogconf.xml"))
                using (var file = File.Create(conf))
                    seed.CopyTo(file);
            }
            return dat;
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
