/*
 * Opens fixed help pages in the device's browser through Application.OpenURL, one page per public
 * method; forum and support open the same page.
 */
using UnityEngine;

public class Links : MonoBehaviour {

    public void about()
    {
        Application.OpenURL("http://help.example/support?account=ACCOUNT_ID&page=article&id=71594");
    }
    
    public void forum()
    {
        Application.OpenURL("http://help.example/");
    }

    public void support()
    {
        Application.OpenURL("http://help.example/");
    }
}
