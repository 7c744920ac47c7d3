using UnityEngine;
using UnityEngine.SceneManagement;

public class ControlReturn : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Space on the controls screen returns to the intro.
        if(Input.GetKeyDown("space")){
            SceneManager.LoadScene("Intro" , LoadSceneMode.Single);
        }
    }
}
