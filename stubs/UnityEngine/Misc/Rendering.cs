// Stand-in for UnityEngine's renderers, Material, Mesh, MeshFilter, Texture, Texture2D and Sprite: values stored and read back, nothing drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			foreach (var kv in source.m_Colors) m_Colors[kv.Key] = kv.Value;
			foreach (var kv in source.m_Textures) m_Textures[kv.Key] = kv.Value;
			foreach (var kv in source.m_Floats) m_Floats[kv.Key] = kv.Value;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetColor(string propertyName, Color value) { m_Colors[propertyName] = value; }
		public Color GetColor(string propertyName) { Color c; return m_Colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetTexture(string propertyName, Texture value) { m_Textures[propertyName] = value; }
		public Texture GetTexture(string propertyName) { Texture t; return m_Textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetFloat(string propertyName, float value) { m_Floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float f; return m_Floats.TryGetValue(propertyName, out f) ? f : 0f; }
	}

	// Renderer keeps the shared materials; material/materials give per-renderer copies named "X (Instance)",
	// made on first access, as the engine does.
	public class Renderer : Component
	{
		Material[] m_Shared = new Material[0];
		bool[] m_IsInstance = new bool[0];

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }

		public Material sharedMaterial {
			get { return m_Shared.Length > 0 ? m_Shared[0] : null; }
			set {
				Material[] m = m_Shared.Length == 0 ? new Material[1] : (Material[])m_Shared.Clone();
				bool[] inst = m_Shared.Length == 0 ? new bool[1] : (bool[])m_IsInstance.Clone();
				m[0] = value; inst[0] = false;
				m_Shared = m; m_IsInstance = inst;
			}
		}

		public Material[] sharedMaterials {
			get { return (Material[])m_Shared.Clone(); }
			set { SetShared(value, false); }
		}

		public Material material {
			get {
				if (m_Shared.Length == 0) SetShared(new Material[] { new Material() }, false);
				return Instance(0);
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials {
			get {
				for (int i = 0; i < m_Shared.Length; i++) Instance(i);
				return (Material[])m_Shared.Clone();
			}
			set { SetShared(value, true); }
		}

		void SetShared(Material[] value, bool instances)
		{
			m_Shared = value != null ? (Material[])value.Clone() : new Material[0];
			m_IsInstance = new bool[m_Shared.Length];
			for (int i = 0; i < m_IsInstance.Length; i++) m_IsInstance[i] = instances;
		}

		Material Instance(int i)
		{
			if (m_IsInstance[i]) return m_Shared[i];
			// copy the arrays first: a cloned renderer may still share them with its original
			m_Shared = (Material[])m_Shared.Clone();
			m_IsInstance = (bool[])m_IsInstance.Clone();
			if (m_Shared[i] != null) {
				Material copy = new Material(m_Shared[i]);
				copy.name = m_Shared[i].name + " (Instance)";
				m_Shared[i] = copy;
			}
			m_IsInstance[i] = true;
			return m_Shared[i];
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Mesh : Object { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		/// <summary>
		/// mesh hands back the shared mesh itself, where Unity copies the shared mesh on first
		/// access to mesh, so edits here reach every filter that shares it.
		/// </summary>
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public class Texture : Object
	{
		protected int m_Width, m_Height;

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	// Pixels are kept as Color32 (no GPU). LoadImage reads the size of a PNG or JPEG and keeps its bytes;
	// EncodeToPNG returns those bytes for an unchanged PNG, else writes a real PNG of the pixels.
	public class Texture2D : Texture
	{
		Color32[] m_Pixels;
		byte[] m_Png;

		public TextureFormat format { get; private set; }

		public Texture2D() : this(0, 0) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			Resize(width, height);
			this.format = format;
		}

		void Resize(int w, int h)
		{
			m_Width = w; m_Height = h;
			m_Pixels = new Color32[Math.Max(0, w) * Math.Max(0, h)];
			m_Png = null;
		}

		public Color GetPixel(int x, int y)
		{
			if (width == 0 || height == 0) return Color.clear;
			// Out-of-range coordinates are always clamped here; Unity clamps or repeats them by
			// the texture's wrap mode.
			x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1);
			return m_Pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= width || y >= height) return;
			m_Pixels[y * width + x] = color;
			m_Png = null;
		}

		public void Apply() { }

		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (data == null || !(ReadPngSize(data, out w, out h) || ReadJpegSize(data, out w, out h)))
				return false;
			// Only the size is taken: the pixels stay blank, so GetPixel gives clear, where Unity
			// decodes the image into them.
			Resize(w, h);
			if (data[0] == 0x89) m_Png = (byte[])data.Clone();
			return true;
		}

		static bool ReadPngSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d.Length < 24 || d[0] != 0x89 || d[1] != 'P' || d[2] != 'N' || d[3] != 'G') return false;
			w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
			h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
			return w > 0 && h > 0;
		}

		static bool ReadJpegSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
			int i = 2;
			while (i + 9 < d.Length) {
				if (d[i] != 0xFF) { i++; continue; }
				byte marker = d[i + 1];
				if (marker == 0xFF) { i++; continue; }
				int len = (d[i + 2] << 8) | d[i + 3];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC) {
					h = (d[i + 5] << 8) | d[i + 6];
					w = (d[i + 7] << 8) | d[i + 8];
					return w > 0 && h > 0;
				}
				i += 2 + len;
			}
			return false;
		}

		public byte[] EncodeToPNG()
		{
			// Unity encodes the current pixels on each call; here an unchanged loaded PNG comes
			// back byte for byte, so its image differs from the blank pixels GetPixel reads.
			if (m_Png != null) return (byte[])m_Png.Clone();
			var ms = new MemoryStream();
			ms.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			PutInt(ihdr, 0, width); PutInt(ihdr, 4, height);
			ihdr[8] = 8; ihdr[9] = 6; // 8 bit RGBA
			WriteChunk(ms, "IHDR", ihdr);
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true)) {
				for (int y = height - 1; y >= 0; y--) { // PNG rows go top down, texture rows bottom up
					z.WriteByte(0);
					for (int x = 0; x < width; x++) {
						Color32 c = m_Pixels[y * width + x];
						z.WriteByte(c.r); z.WriteByte(c.g); z.WriteByte(c.b); z.WriteByte(c.a);
					}
				}
			}
			WriteChunk(ms, "IDAT", raw.ToArray());
			WriteChunk(ms, "IEND", new byte[0]);
			return ms.ToArray();
		}

		static void PutInt(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			PutInt(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
			foreach (byte b in data) crc = Crc(crc, b);
			crc ^= 0xFFFFFFFF;
			byte[] tail = new byte[4];
			PutInt(tail, 0, (int)crc);
			s.Write(tail, 0, 4);
		}

		static uint Crc(uint crc, byte b)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			return crc;
		}
	}

	public class Sprite : Object
	{
		Texture2D m_Texture;

		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;

		// a blank placeholder sprite (what a loaded or table-made sprite is here) has a blank texture of its name
		public Texture2D texture {
			get {
				if (m_Texture == null) { m_Texture = new Texture2D(); m_Texture.name = name; }
				return m_Texture;
			}
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite s = new Sprite();
			s.m_Texture = texture;
			s.rect = rect;
			s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			s.pixelsPerUnit = pixelsPerUnit;
			return s;
		}
	}
}
