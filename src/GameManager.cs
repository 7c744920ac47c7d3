using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene-wide singleton that owns the health and risk HUD, pause, cheat toggle and game over.
/// </summary>
public class GameManager : MonoBehaviour
{

    public static GameManager gm = null;
    public AudioClip die;

    public GameObject vampire;

    public GameObject room;

    public Text healthText;
    public Text riskText;
    public GameObject gameOverText;
    public GameObject replayText;
    public bool gamePause;
    public bool gameEnd;
    public bool isInvincible; // cheat mode

    private AudioSource source;

    void Awake() {
        // A newer instance destroys its own object, yet still takes over gm.
        if (gm == null){
            gm = this;
        }
        if(gm != this){
            Destroy(gameObject);
            gm = this;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        healthText.text = "Health: " + vampire.GetComponent<Health>().getCurrentHealth().ToString();
        source = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Applied every frame; pause freezes all scaled timers, including health drain and
        // spawning.
        if (gamePause){
            Time.timeScale = 0;
        }else{
            Time.timeScale = 1;
        }

        if (Input.GetKeyDown("p")){
            Debug.Log("Enter");
            gamePause = !gamePause;
        }
        
        if (Input.GetKeyDown("space") && gameEnd){
            reloadLevel();
        }

        if (Input.GetKeyDown("q")){
            // The pause ends with the level, so the intro and tutorial run on.
            Time.timeScale = 1;
            SceneManager.LoadScene("Intro" , LoadSceneMode.Single);
        }
        // Key 1 toggles invincibility, which makes Health.changeHealth ignore every change.
        if (Input.GetKeyDown("1")){
            isInvincible = !isInvincible;
        }
    }

    public void healthChanged(){
        int h = vampire.GetComponent<Health>().getCurrentHealth();
        // The HUD shows h, clamped so that it never reads below 0.
        if(h <= 0){
            h = 0;
            Debug.Log("gameover health");
            gameOver();
        }
        healthText.text = "Health: " + h.ToString();
    }

    public void riskChanged(){
        riskText.text = "Risk: " + room.GetComponent<Instantiation>().getRisk().ToString() + "/5";
    }

    void gameOver(){
        Debug.Log("game over");
        source.PlayOneShot(die, 1f);
        // Deactivating the room stops all spawning and removes every villager, hybrid and hunter
        // at once.
        room.SetActive(false);
        vampire.GetComponent<Attack>().canAttack = false;
        vampire.GetComponent<PlayerMovement>().canMove = false;
        vampire.GetComponent<Health>().enabled = false;
        gameOverText.SetActive(true);
        replayText.SetActive(true);
        gameEnd = true;
    }

    void reloadLevel() {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

}
