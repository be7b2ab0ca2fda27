/*
 * Shows three values as sprite colours: a hash of the device identifier, the stored TotalPoints
 * and the stored TotalTime. Each value is turned into an opaque colour from its low 24 bits. The
 * colours are set at Start and then again every five seconds by a coroutine that loops for as long
 * as the component runs it.
 */
using UnityEngine;
using System.Collections;

public class ColorCodeController : MonoBehaviour 
{
	public tk2dSpriteFromTexture TopLeftCode;
	public tk2dSpriteFromTexture TopRightCode;
	public tk2dSpriteFromTexture DownLeftCode;
	public tk2dSpriteFromTexture DownRightCode;

	public void Start()
	{
		// The cast to uint keeps the bit pattern of a negative hash.
		Color32 idColor = UIntToColor((uint)SystemInfo.deviceUniqueIdentifier.GetHashCode());
		Color32 pointsColor = UIntToColor((uint)PlayerPrefs.GetInt("TotalPoints", 0));
		Color32 timeColor = UIntToColor((uint)PlayerPrefs.GetInt("TotalTime", 0));


		TopLeftCode.GetComponent<tk2dSprite>().color = idColor;
		TopRightCode.GetComponent<tk2dSprite>().color = pointsColor;
		DownLeftCode.GetComponent<tk2dSprite>().color = timeColor;

		StartCoroutine(CalculateColors());
	}

	private IEnumerator CalculateColors()
	{
		while(true)
		{			
			yield return new WaitForSeconds(5.0f);
			{
				Color32 idColor = UIntToColor((uint)SystemInfo.deviceUniqueIdentifier.GetHashCode());
				Color32 pointsColor = UIntToColor((uint)PlayerPrefs.GetInt("TotalPoints", 0));
				Color32 timeColor = UIntToColor((uint)PlayerPrefs.GetInt("TotalTime", 0));


				TopLeftCode.GetComponent<tk2dSprite>().color = idColor;
				TopRightCode.GetComponent<tk2dSprite>().color = pointsColor;
				DownLeftCode.GetComponent<tk2dSprite>().color = timeColor;
			}
		}
	}

	private Color UIntToColor(uint color)
	{
		byte a = (byte)(color >> 24);
		// The byte casts keep bits 16-23, 8-15 and 0-7, so 0x12345678 gives r 0x34, g 0x56 and b
		// 0x78, always with alpha 255.
		byte r = (byte)(color >> 16);
		byte g = (byte)(color >> 8);
		byte b = (byte)(color >> 0);

		return new Color32(r, g, b, 255);
	}

	private uint ColorToUInt(Color32 color)
	{
		return (uint)((color.r << 16) | (color.g << 8) | (color.b << 0));
	}
}
