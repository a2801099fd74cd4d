// Stand-in for the server's hash helper that the trend API proxy signs its requests with.
using System.Security.Cryptography;
using System.Text;

namespace IXVEVO.PC.Security.Common.Utils
{
    public static partial class MD5HashCalculator
    {
        /// <summary>The MD5 of the text in the encoding, as lower-case hex.</summary>
        public static string ComputeHashValue(string text, string encoding)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.GetEncoding(encoding).GetBytes(text ?? ""));
                var hex = new StringBuilder();
                foreach (var b in hash)
                    hex.Append(b.ToString("x2"));
                return hex.ToString();
            }
        }
    }
}
