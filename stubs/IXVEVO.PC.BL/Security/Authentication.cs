// Stand-in for the server's authentication, authorization and encryption services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using IXVEVO.PC.BL.StandIn;
using IXVEVO.PC.Security.SSO;

namespace IXVEVO.PC.BL.Authentication
{
    public partial interface IAuthenticationBL
    {
        void LogOut();
    }

    public partial class AuthenticationBL : IAuthenticationBL
    {
        public void LogOut()
        {
            var context = AppContext.Current;
            if (context != null)
                context.SessionToken = null;
        }
    }

    /// <summary>Runs the enclosed code as the current user in another domain and project, then restores the context.</summary>
    public partial class UserImpersonationScope : IDisposable
    {
        private readonly AppContext _previous;

        public UserImpersonationScope(string domain, string project)
        {
            _previous = AppContext.Current;
            var context = _previous == null ? new AppContext() : _previous.Clone();
            context.Domain = domain;
            context.Project = project;
            AppContext.Current = context;
        }

        public void Dispose()
        {
            AppContext.Current = _previous;
        }
    }
}

namespace IXVEVO.PC.BL.Authorization
{
    public partial interface IAuthorizationManager
    {
        bool IsActionAllowed(string entity, string action);
    }

    /// <summary>Allows every action except those that Seed/users.json denies to the signed-in user.</summary>
    public partial class AuthorizationManager : IAuthorizationManager
    {
        public bool IsActionAllowed(string entity, string action)
        {
            var user = UserDirectory.Find(AppContext.Current == null ? null : AppContext.Current.UserName);
            return user == null || !user.DeniedActions.Any(d => d == entity + ":" + action || d == action);
        }
    }
}

namespace IXVEVO.PC.BL.StandIn
{
    public partial class UserRecord
    {
        public UserRecord()
        {
            DeniedActions = new List<string>();
        }

        public string Name { get; set; }
        public string Email { get; set; }
        public List<string> DeniedActions { get; set; }
    }

    public partial class UsersSeed
    {
        public List<UserRecord> Users = new List<UserRecord>();
    }

    public static partial class UserDirectory
    {
        public static UserRecord Find(string name)
        {
            lock (StandInData.Sync)
                return StandInData.Get<UsersSeed>("users").Users.FirstOrDefault(u => string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}

namespace IXVEVO.PC.Common.Security
{
    /// <summary>Reversible encryption of short texts (cookies, stored passwords): AES with a key derived from appSetting "CryptographyKey".</summary>
    public partial class Cryptography
    {
        public string Encrypt(string text)
        {
            return EncryptData(text);
        }

        public string Decrypt(string text)
        {
            return DecryptData(text);
        }

        public string EncryptData(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            using (var aes = CreateAes())
            using (var encryptor = aes.CreateEncryptor())
            {
                var plain = Encoding.UTF8.GetBytes(text);
                var cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
            }
        }

        public string DecryptData(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            var data = Convert.FromBase64String(text);
            using (var aes = CreateAes())
            {
                aes.IV = data.Take(16).ToArray();
                using (var decryptor = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 16, data.Length - 16));
            }
        }

        private static Aes CreateAes()
        {
            var secret = System.Configuration.ConfigurationManager.AppSettings["CryptographyKey"] ?? "load-test-site";
            var aes = Aes.Create();
            using (var sha = SHA256.Create())
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(secret));
            aes.GenerateIV();
            return aes;
        }
    }
}
