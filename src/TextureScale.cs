using UnityEngine;

/// <summary>
/// Resizes a texture in place by bilinear filtering.
/// </summary>
public static class TextureScale
{
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
	{
		Color[] source = tex.GetPixels();
		int width = tex.width;
		int height = tex.height;
		Color[] result = new Color[newWidth * newHeight];
		// Each target pixel samples the source at the same relative position, e.g. 4 -> 2 pixels
		// samples source x 0 and 2; x 1.5 blends columns 1 and 2 equally.
		float ratioX = newWidth > 1 ? (width - 1f) / (newWidth - 1f) : 0f;
		float ratioY = newHeight > 1 ? (height - 1f) / (newHeight - 1f) : 0f;

		for (int y = 0; y < newHeight; y++)
		{
			float fy = y * ratioY;
			int y0 = (int)fy;
			int y1 = Mathf.Min(y0 + 1, height - 1);
			float ty = fy - y0;
			for (int x = 0; x < newWidth; x++)
			{
				float fx = x * ratioX;
				int x0 = (int)fx;
				int x1 = Mathf.Min(x0 + 1, width - 1);
				float tx = fx - x0;
				Color bottom = Color.Lerp(source[y0 * width + x0], source[y0 * width + x1], tx);
				Color top = Color.Lerp(source[y1 * width + x0], source[y1 * width + x1], tx);
				result[y * newWidth + x] = Color.Lerp(bottom, top, ty);
			}
		}

		tex.Resize(newWidth, newHeight);
		tex.SetPixels(result);
		tex.Apply();
	}
}
