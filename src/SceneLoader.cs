/*
 * Each public method loads one fixed scene by name through SceneManager, replacing the currently
 * loaded scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public void LoadVictoryScene()
    {
        SceneManager.LoadScene("VICTORYSCENE");
    }

    public void LoadDefeatScene()
    {
        SceneManager.LoadScene("DEFEATSCENE");
    }

    public void LoadGameplayScene()
    {
        SceneManager.LoadScene("GAMEPLAYSCENE");
    }
}
