/*
 * Shows whole seconds since the level loaded in the attached Text until GameManager.gm.gameEnd is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeCount : MonoBehaviour
{
    Text timeText;
    void Start()
    {
        timeText = GetComponent<Text>();
    }
    void Update()    
    {
        if (!GameManager.gm.gameEnd) {
            timeText.text = "Time: " + Mathf.Floor(Time.timeSinceLevelLoad).ToString() + "s";
        }
    }
}
