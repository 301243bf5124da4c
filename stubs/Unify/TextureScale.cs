// Replacement for the community texture-scaling helper: nearest-point resampling of a texture's pixels.
using System;
using UnityEngine;

namespace UnifyPackage
{
	public static class TextureScale
	{
		public static void Point(Texture2D tex, int newWidth, int newHeight)
		{
			if (newWidth < 0 || newHeight < 0) throw new ArgumentException($"TextureScale: invalid size {newWidth}x{newHeight}.");
			int w = tex.width, h = tex.height;
			Color[] src = tex.GetPixels();
			var dst = new Color[newWidth * newHeight];
			if (w > 0 && h > 0)
			{
				for (int y = 0; y < newHeight; y++)
				{
					int sy = (int)((long)y * h / newHeight);
					for (int x = 0; x < newWidth; x++)
						dst[y * newWidth + x] = src[sy * w + (int)((long)x * w / newWidth)];
				}
			}
			tex.Resize(newWidth, newHeight);
			tex.SetPixels(dst);
			tex.Apply();
		}
	}
}
