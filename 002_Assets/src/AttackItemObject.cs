/*
 * Fills an attack item with a unit count label and the unit's portrait from the unitportraits
 * atlas, using the numeric GameObjectId as the sprite name.
 */
using Jalberel.Shared.Enums;
using TMPro;
using UnityEngine;

public class AttackItemObject : MonoBehaviour
{

    public int imgX;
    public int imgY;
    public TextMeshPro CountLabel;
    public UISprite img;

    public void load(GameObjectId type, int count)
    {
        CountLabel = transform.FindChild("count").GetComponent<TextMeshPro>();
        CountLabel.text = count.ToString();

        UIAtlas portraitAtlas = AtlasDictionary.Instance.SpriteAtlas["unitportraits"];
        
        if (portraitAtlas != null)
        {
            img.atlas = portraitAtlas;
            img.spriteName = ((int) type).ToString();
            // A zero inspector size falls back to 210 by 192.
            img.width = imgX == 0 ? 210 : imgX;
            img.height = imgY == 0 ? 192 : imgY;
        }
    }
}
