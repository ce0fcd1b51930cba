// Stand-in of the ad server (/Moregames/): get_ad_info.php lists the "more games" and the banners of its state, and each
// entry's file name serves its image (a plain PNG drawn here).
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace AtoServer
{
	public partial class Game
	{
		// The ad server's entries: three other games of the maker (the first one new) and two banners.
		void SeedAds()
		{
			for (int i = 1; i <= 5; i++)
				Ads.Add(new Ad { app_id = i, file_name = (i <= 3 ? "moregame" : "banner") + i + ".png", is_new = i == 1 ? 1 : 0, banner = i > 3,
					android_url = "com.sysatec.game" + i, ios_url = "id10000000" + i });
		}
	}

	public partial class GameServer
	{
		// [N, N x (app_id, file_name, is_new, android_url, ios_url), M, M x (app_id, file_name, android_url, ios_url), ok]
		string AdInfo()
		{
			lock (Game) {
				Ad[] more = Game.Ads.Where(a => !a.banner).ToArray(), banners = Game.Ads.Where(a => a.banner).ToArray();
				return J(more.Length, more.Select(a => new object[] { a.app_id, a.file_name, a.is_new, a.android_url, a.ios_url }),
					banners.Length, banners.Select(a => new object[] { a.app_id, a.file_name, a.android_url, a.ios_url }), "get_ad_info_ok");
			}
		}

		// The image of the ad with that file name: 64 x 64, one colour drawn from its app id; null for an unknown name.
		byte[] AdImage(string file_name)
		{
			Ad ad;
			lock (Game) ad = Game.Ads.FirstOrDefault(a => a.file_name == file_name);
			if (ad == null) return null;
			const int size = 64;
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
				for (int y = 0; y < size; y++) {
					z.WriteByte(0);
					for (int x = 0; x < size; x++) { z.WriteByte((byte)(ad.app_id * 40)); z.WriteByte((byte)(ad.app_id * 90)); z.WriteByte(200); }
				}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
			Chunk(png, "IHDR", new byte[] { 0, 0, 0, size, 0, 0, 0, size, 8, 2, 0, 0, 0 });
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body) {
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			Int(s, (uint)data.Length);
			s.Write(body, 0, body.Length);
			Int(s, ~crc);
		}

		static void Int(Stream s, uint v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4); }
	}
}
