/*
 * Loads a texture stored as raw image bytes in a Resources text asset and applies it to the
 * renderer, picking an "HD" asset on large screens when HD is enabled.
 */
using UnityEngine;

public class HdTextureController : MonoBehaviour
{
    public string TexturePath;

    private void Start()
    {
        // For example, a 2048 by 1536 screen sums to 3584, above 3000, so the path gains the "HD"
        // suffix.
        if (Globals.HDversion && Screen.width + Screen.height > 3000)
        {
            TexturePath += "HD";
        }

        var texAsset = Resources.Load(TexturePath, typeof(TextAsset)) as TextAsset;
        var t = new Texture2D(2048, 2048, TextureFormat.RGB24, false);
        // LoadImage decodes the bytes and resizes the texture to the image, so the initial 2048
        // size only matters before decoding.
        t.LoadImage(texAsset.bytes);
        renderer.material.mainTexture = t;
    }
}
