/*
 * Shows the loading object, fills the progress bar in small timed steps, and loads the "main"
 * scene in single mode after a short wait.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashObject : MonoBehaviour
{
    public GameObject LoadingObject;
    public GameObject Logo;
    public UISprite ProgressBar;

    public void StartSequence()
    {
        ShowSplashScreen();
        StartCoroutine(this.finalize());
    }

    private void ShowSplashScreen()
    {
        // Make the loading texture appear
        LoadingObject.SetActive(true);
        // The first tick comes after 0.1 s and then every 0.12 s, each adding 0.01, so a bar
        // starting at 0 stops at 0.5 after about 50 ticks, roughly six seconds.
        InvokeRepeating("IncreaseLoadingBar", 0.1f, 0.12f);
    }

    private void IncreaseLoadingBar()
    {
        ProgressBar.fillAmount += 0.01f;
        if (ProgressBar.fillAmount >= 0.5f)
        {
            CancelInvoke("IncreaseLoadingBar");
        }
    }

    IEnumerator finalize()
    {
        LoadingObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        SceneManager.LoadSceneAsync("main", LoadSceneMode.Single);
    }
}
