// Stand-in for the cipher of the outside network virtualization and WAN emulation editors: a location's or host's XML travels to the browser's editor in a reversible form (Base64 of its UTF-8 text) and comes back the same way.
using System;
using System.Text;

namespace ShunraAPI.ShunraVEDWebEditor
{
	public class ShunraCryptXML
	{
		public void Encrypt(string text, bool compact, out string result)
		{
			result = Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? ""));
		}

		/// <summary>Text that is not in the encrypted form comes back empty.</summary>
		public void Decrypt(string text, bool compact, out string result)
		{
			try
			{
				result = Encoding.UTF8.GetString(Convert.FromBase64String(text ?? ""));
			}
			catch (FormatException)
			{
				result = "";
			}
		}
	}
}
