// Stand-in for the security library's COM cipher (ORCHIDSECURITYLib) and the COM release scope: a real reversible cipher (the server's AES) whose text is hexadecimal, so that it travels in a URL as it is.
using System;
using System.Text;

namespace ORCHIDSECURITYLib
{
    public partial interface Crypto
    {
        string Encrypt(string text);
        string Decrypt(string text);
    }

    public partial class CryptoClass : Crypto
    {
        public string Encrypt(string text)
        {
            var cipher = new IXVEVO.PC.Common.Security.Cryptography().Encrypt(text ?? string.Empty);
            return cipher == null ? string.Empty : BitConverter.ToString(Convert.FromBase64String(cipher)).Replace("-", string.Empty);
        }

        /// <summary>Throws FormatException for text that this cipher did not write.</summary>
        public string Decrypt(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            if (text.Length % 2 != 0)
                throw new FormatException("The text is not encrypted.");
            var bytes = new byte[text.Length / 2];
            for (var i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(text.Substring(i * 2, 2), 16);
            return new IXVEVO.PC.Common.Security.Cryptography().Decrypt(Convert.ToBase64String(bytes));
        }
    }
}

namespace IXVEVO.PC.Common.InteropServices
{
    /// <summary>Releases a COM object at the end of a using block (the stand-in's objects hold nothing to release).</summary>
    public partial class ComObjectScope : IDisposable
    {
        public ComObjectScope(object comObject)
        {
        }

        public void Dispose()
        {
        }
    }
}
