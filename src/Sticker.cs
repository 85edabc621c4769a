using UnityEngine;

/// <summary>
/// A sticker laid over a car's texture.
/// </summary>
[System.Serializable]
public class Sticker
{
	public Texture2D Orginal;		//The texture the sticker goes on.
	public Texture2D New;			//The texture with the sticker on it.
	public Texture2D Image;			//The sticker's own picture, the size of the texture.

	/// <summary>
	/// Makes New a copy of Orginal with the picture's opaque pixels laid over it.
	/// </summary>
	public void Update()
	{
		Color[] pixels = Orginal.GetPixels();
		Color[] picture = Image.GetPixels();
		for (int i = 0; i < pixels.Length && i < picture.Length; i++)
		{
			if (picture[i].a >= 1)
				pixels[i] = picture[i];
		}
		New = new Texture2D(Orginal.width, Orginal.height);
		New.SetPixels(pixels);
		New.Apply();
	}
}
