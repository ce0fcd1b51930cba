// Replacement of the maker's library TGlib: TGEncode, the encoding of a request's parameters.
// The client encodes with it and the server stand-in decodes with the same file.
// Own reversible scheme: UTF-8 bytes, each XOR-ed with a rolling key, as URL-safe Base64.
using System;
using System.Text;

namespace TGlib
{
	public static class TGEncode
	{
		public static string Encode(string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text ?? "");
			Mask(bytes);
			return Convert.ToBase64String(bytes).Replace('+', '-').Replace('/', '_');
		}

		public static string Decode(string code)
		{
			byte[] bytes = Convert.FromBase64String(code.Trim().Replace('-', '+').Replace('_', '/'));
			Mask(bytes);
			return Encoding.UTF8.GetString(bytes);
		}

		static void Mask(byte[] bytes)
		{
			for (int i = 0; i < bytes.Length; i++)
				bytes[i] ^= (byte)(0x5A + i * 7);
		}
	}
}
