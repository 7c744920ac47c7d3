using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Intro screen: space starts the tutorial, either shift opens controls, q quits the application.
/// </summary>
public class IntroControl : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown("space")){
            SceneManager.LoadScene("Tutorial" , LoadSceneMode.Single);
        }
        if(Input.GetKeyDown("q")){
            Application.Quit();
        }
        if(Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift)){
            SceneManager.LoadScene("Controls" , LoadSceneMode.Single);
        }
    }
}
