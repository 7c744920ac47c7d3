/*
 * Starts the object's AudioSource on scene start and lets a release of m pause or resume it.
 */
using UnityEngine;

public class AudioBackground : MonoBehaviour
{
    public AudioClip musicClip;
    private AudioSource musicSource;
    public bool playMusic = true;

    void Awake()
    {
        musicSource = GetComponent<AudioSource>();
    }

    void Start() {
        musicSource.Play();
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyUp("m")){
            playMusic = !playMusic;
        }
        // The play state is reapplied every frame, not only when m toggles it.
        if(playMusic){
            musicSource.UnPause();
        }else{
            musicSource.Pause();
        }
    }
}
