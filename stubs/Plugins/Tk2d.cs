// Stand-in for the tk2d 2D sprite toolkit plug-in: a plain stand-in that draws nothing; a sprite keeps
// its sprite name, color and scale, a text mesh its committed text, for the host to print.
using System;
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
}

public class tk2dSpriteCollectionData
{
    public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
}

public class tk2dSprite : MonoBehaviour
{
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public int spriteId;
    // Each sprite has its own collection, which grows with the names asked for; SetSprite makes a new
    // collection, so a copy made by Instantiate never changes its original's.
    public tk2dSpriteCollectionData Collection = new tk2dSpriteCollectionData();

    public void SetSprite(string name)
    {
        var defs = Collection.spriteDefinitions;
        int id = Array.FindIndex(defs, d => d.name == name);
        if (id < 0)
        {
            id = defs.Length;
            Array.Resize(ref defs, id + 1);
            defs[id] = new tk2dSpriteDefinition { name = name };
        }
        Collection = new tk2dSpriteCollectionData { spriteDefinitions = defs };
        spriteId = id;
    }

    public tk2dSpriteDefinition GetCurrentSpriteDef()
    {
        var defs = Collection.spriteDefinitions;
        return spriteId >= 0 && spriteId < defs.Length ? defs[spriteId] : null;
    }
}

public class tk2dAnimatedSprite : tk2dSprite { }

public class tk2dSpriteFromTexture : MonoBehaviour { }

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    /// <summary>Host: the text shown, set by Commit.</summary>
    public string CommittedText = "";
    public void Commit() { CommittedText = text; }
}
