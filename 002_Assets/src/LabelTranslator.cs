using UnityEngine;

public class LabelTranslator : MonoBehaviour
{
    /// <summary>
    /// Public, so Unity serializes it and shows it in the Inspector.
    /// </summary>
    public int langID;
}
