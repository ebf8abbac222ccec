/*
 * On its first Update, empties the UISprite fill on its object and then removes itself, so it acts
 * only once.
 */
using UnityEngine;

public class ForceFill : MonoBehaviour
{
    private void Update()
    {
        GetComponent<UISprite>().fillAmount = 0;
        Destroy(this);
    }
}
