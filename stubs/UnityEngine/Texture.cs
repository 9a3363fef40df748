// Stand-in for UnityEngine's textures and sprites (the Unity engine is not here): a real RGBA pixel store,
// row 0 at the bottom as in Unity. The screen is blank (black), as no renderer is here; PNG through StbImageWriteSharp.
using System;
using System.IO;
using System.Linq;
using StbImageWriteSharp;

namespace UnityEngine {

	public enum TextureFormat { RGB24 }

	public class Texture2D {
		private Color[] pixels;
		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D (int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		/// <summary>
		/// format and mipChain are ignored, so pixels keep their alpha, whereas a Unity RGB24
		/// texture has none.
		/// </summary>
		public Texture2D (int width, int height, TextureFormat format, bool mipChain) : this (width, height) {
		}

		public Color GetPixel (int x, int y) {
			return pixels[Math.Clamp (y, 0, height - 1) * width + Math.Clamp (x, 0, width - 1)];
		}

		public void SetPixel (int x, int y, Color color) {
			if (x >= 0 && y >= 0 && x < width && y < height) {
				pixels[y * width + x] = color;
			}
		}

		public Color[] GetPixels () {
			return (Color[])pixels.Clone ();
		}

		public Color[] GetPixels (int x, int y, int blockWidth, int blockHeight) {
			return Enumerable.Range (0, blockWidth * blockHeight).Select (i => GetPixel (x + i % blockWidth, y + i / blockWidth)).ToArray ();
		}

		public void SetPixels (Color[] colors) {
			colors.CopyTo (pixels, 0);
		}

		public void Apply () {
		}

		public void ReadPixels (Rect source, int destX, int destY) {
			for (int i = 0; i < source.width * source.height; i++) {
				SetPixel (destX + i % (int)source.width, destY + i / (int)source.width, new Color (0, 0, 0, 1));
			}
		}

		public byte[] EncodeToPNG () {
			byte[] data = Enumerable.Range (0, width * height)
				.Select (i => GetPixel (i % width, height - 1 - i / width))
				.SelectMany (c => new[] { c.r, c.g, c.b, c.a })
				.Select (v => (byte)(Math.Clamp (v, 0, 1) * 255 + 0.5f)).ToArray ();
			MemoryStream png = new MemoryStream ();
			new ImageWriter ().WritePng (data, width, height, ColorComponents.RedGreenBlueAlpha, png);
			return png.ToArray ();
		}
	}

	public class Sprite {
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect => rect;

		/// <summary>
		/// pivot is dropped here, whereas a Unity sprite keeps it.
		/// </summary>
		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot) {
			return new Sprite { texture = texture, rect = rect };
		}
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
	}
}
