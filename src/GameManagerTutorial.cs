/*
 * Runs the tutorial as a sequence of steps advanced by releasing space. Each release passes the
 * current count to next, which swaps the instruction text, shows or hides demo creatures and
 * unlocks the player's controls bit by bit, until step 9 loads the main level. The o key skips
 * straight to the main level and q returns to the intro. Its static gm is what BloodBullet and
 * Instantiation fall back on when GameManager.gm is absent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManagerTutorial : MonoBehaviour
{

    public static GameManagerTutorial gm = null;

    public GameObject vampire;
    public GameObject hybrid;
    public GameObject human;
    public GameObject hunter;

    public GameObject room;
    public GameObject hybridText;
    public GameObject humanText;
    public Text riskText;
    public Text healthText;
    public Text tutorialText;

    /// <summary>
    /// Starts at 0, so the first release runs step 0; counts past 9 match no branch.
    /// </summary>
    public int spaceCount;

    public float flashtime = 0.5f;
    public float iSeconds = 3f;

    /// <summary>
    /// A second instance still takes over gm, though its own object is destroyed at the end of the
    /// frame.
    /// </summary>
    void Awake() {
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
    }

    // Update is called once per frame
    void Update()
    {
        // One step per key release; next gets the count before it is incremented.
        if (Input.GetKeyUp("space")){
            next(spaceCount);
            spaceCount ++;
        }
        if (Input.GetKeyDown("o")){
            SceneManager.LoadScene("Main" , LoadSceneMode.Single);
        }
        if (Input.GetKeyDown("q")){
            SceneManager.LoadScene("Intro" , LoadSceneMode.Single);
        }
    }

    void next(int n) {
        if (n == 0){
            // The player appears but cannot attack or move, and disabling Health stops its Update,
            // so health does not drain during the explanation.
            vampire.SetActive(true);
            vampire.GetComponent<Attack>().canAttack = false;
            vampire.GetComponent<PlayerMovement>().canMove = false;
            vampire.GetComponent<Health>().enabled = false;
            tutorialText.text = "YOUR HEALTH WILL DROP OVER TIME. TRY TO CATCH \nTHE HYBRID GREY VAMPIRE TO GAIN HEALTH . KILLING \nA HUMAN VILLAGER CAN ALSO GAIN HEALTH .";
            // Written directly, since Health.changeHealth only refreshes the HUD through
            // GameManager.
            healthText.text = "Health: 10";
            StartCoroutine(flashing(vampire.GetComponent<SpriteRenderer>()));
            StartCoroutine(flashingText(healthText));
        }
        if (n == 1){
            tutorialText.text = "THERE ARE THREE TYPES OF CREATURES LIVING IN THE \nVILLAGE: HUMAN VILLAGER, HYBRID GREY VAMPIRE AND \nVAMPIRE HUNTER.";
        }
        if (n == 2){
            hybrid.SetActive(true);
            hybridText.SetActive(true);
            tutorialText.text = "HYBRID VAMPIRE WILL HURT YOU IF YOU STEP TOO CLOSE.";
            StartCoroutine(flashing(hybrid.GetComponent<SpriteRenderer>()));
        }
        if (n == 3){
            human.SetActive(true);
            humanText.SetActive(true);
            tutorialText.text = "KILLING A VILLAGER WILL INCREASE THE RISK.";
            StartCoroutine(flashing(human.GetComponent<SpriteRenderer>()));
            StartCoroutine(flashingText(riskText));
        }
        if (n == 4){
            hunter.SetActive(true);
            hybrid.SetActive(false);
            hybridText.SetActive(false);
            human.SetActive(false);
            humanText.SetActive(false);
            // Its movement and firing scripts are turned off, so the hunter just stands and
            // flashes while the text is read.
            hunter.GetComponent<HunterMovement>().enabled = false;
            hunter.GetComponent<HunterAttack>().enabled = false;
            tutorialText.text = "WHEN THE RISK REACHES FIVE, A HUNTER WILL COME OUT \nTO PROTECT VILLAGERS. HUNTER IS INVULNERABLE.";
            StartCoroutine(flashing(hunter.GetComponent<SpriteRenderer>()));
            // A display-only value; the room's real risk is shown again at step 5 by riskChanged.
            riskText.text = "Risk: 5/5";
            StartCoroutine(flashingText(riskText));
        }
        if (n == 5){

            riskChanged();
            hunter.SetActive(false);
            tutorialText.text = "CONTROL THE MOVEMENT WITH ARROW KEYS. TRY IT.";
            vampire.GetComponent<PlayerMovement>().canMove = true;
        }
        if (n == 6){
            tutorialText.text = "YOU HAVE TWO TYPES OF ATTACK. BOTH OF THEM \nCONSUMES YOUR HEALTH. ";
            vampire.GetComponent<PlayerMovement>().canMove = false;
        }
        if (n == 7){
            tutorialText.text = "PRESS Z TO THROW A BLOOD TRACK ON TARGET. WHEN HIT, \nYOU WILL BE TELEPORT TO THE TARGET AND EAT IT. PRESS \nX TO SEND OUT BAT TO HELP YOU CATCH TARGET. TRY IT.";
            vampire.GetComponent<Attack>().canAttack = true;
            // Step 7 unlocks attack, movement and health drain together and brings back the hybrid
            // and human as targets to practise on.
            vampire.GetComponent<PlayerMovement>().canMove = true;
            vampire.GetComponent<Health>().enabled = true;
            hybrid.SetActive(true);
            human.SetActive(true);
        }
        if (n == 8){
            tutorialText.text = "GOOD LUCK. SEE HOW LONG YOU CAN SURVIVE.";
        }
        if (n == 9){
            SceneManager.LoadScene("Main" , LoadSceneMode.Single);
        }
    }

    /// <summary>
    /// Alternates yellow and white every flashtime seconds until iSeconds have passed, checking the
    /// time only at the top of the loop; with 0.5 and 3 it runs full cycles starting at 0, 1 and 2
    /// seconds and ends white.
    /// </summary>
    IEnumerator flashing(SpriteRenderer sp){
        var endTime = Time.time + iSeconds;
        while (Time.time < endTime) {
            sp.color = Color.yellow;
            yield return new WaitForSeconds(flashtime);
            sp.color = Color.white;
            yield return new WaitForSeconds(flashtime);
        }
    }

    /// <summary>
    /// Same cycle as flashing, in red and white, for a HUD text.
    /// </summary>
    IEnumerator flashingText(Text t){
        var endTime = Time.time + iSeconds;
        while (Time.time < endTime) {
            t.color = Color.red;
            yield return new WaitForSeconds(flashtime);
            t.color = Color.white;
            yield return new WaitForSeconds(flashtime);
        }
    }

    public void riskChanged(){
        riskText.text = "Risk: " + room.GetComponent<Instantiation>().getRisk().ToString() + "/5";
    }
}
