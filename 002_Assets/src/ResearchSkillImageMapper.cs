/*
 * Maps a research skill id to its icon sprite, loaded from Resources.
 */
using UnityEngine;

public class ResearchSkillImageMapper
{
    private readonly string[] _spritePaths = new string[]
    {
        "research_icon_radar",
        "research_icon_handwrench",
        "research_icon_sneakers",
        "research_icon_dog",
        "research_icon_buildingheart",
        "research_icon_wrench",
        "research_icon_militarybuilding",
        "research_icon_soldierbuildtime"
    };

    public Sprite GetSprite(int skillId)
    {
        // Ids are clamped into 1 to 8 and made zero-based: id 0 maps to the first icon and id 12
        // to the last.
        var index = Mathf.Clamp(skillId, 1, _spritePaths.Length) - 1;
        return Resources.Load<Sprite>(_spritePaths[index]);
    }
}
