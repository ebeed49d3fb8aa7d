using UnityEngine;
using UnityEngine.SceneManagement;
/// <summary>
/// Menu button handlers; the scene names must match scenes included in the build.
/// </summary>
public class Menu : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void StartGame()
    {
        SceneManager.LoadScene("Default");
    }

    public void StartTutorial()
    {
        SceneManager.LoadScene("Tutorial");
    }

    public void QuitGame()
    {
        // Has no effect in the editor.
        Application.Quit();
    }
}
