/*
 * Starts loading the named scene asynchronously; in the default single mode it replaces the
 * current scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{
    public void LoadSceneByName(string SceneName)
    {
        SceneManager.LoadSceneAsync(SceneName);
    }
}
