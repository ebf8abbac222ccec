using UnityEngine;

public class UiCanvas : MonoBehaviour
{
    public static UiCanvas Instance;
    
    private void Awake()
    {
        // The first instance is kept; later ones leave Instance unchanged.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Gets Canvas component
    /// </summary>
    /// <returns><see cref="Canvas"/> component</returns>
    public Canvas GetCanvas()
    {
        return GetComponent<Canvas>();
    }

}
