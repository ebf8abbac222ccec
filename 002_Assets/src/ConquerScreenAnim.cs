using UnityEngine;

/// <summary>
/// The "base conquered" screen: shown and played by PlaySequence, hidden by CloseScreen.
/// </summary>
public class ConquerScreenAnim : MonoBehaviour
{
    /// <summary>
    /// Shows the screen and plays its AnimationSequence, if it has one, forward or in reverse.
    /// </summary>
    public void PlaySequence(bool reverse)
    {
        gameObject.SetActive(true);

        var sequence = GetComponent<AnimationSequence>();
        if (sequence != null)
        {
            sequence.PlaySequencer(reverse);
        }
    }

    public void CloseScreen()
    {
        gameObject.SetActive(false);
    }
}
