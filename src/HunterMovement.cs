/*
 * Steers a hunter toward the player along one axis at a time, picking the direction again every
 * changeDirTime seconds. It removes the hunter after activeTime seconds and takes damage points
 * from the player on contact.
 */
using UnityEngine;

public class HunterMovement : MonoBehaviour
{
    private GameObject target;
    public float changeDirTime = 1f;
    public float changeDirCounter;
    public float hunterSpeed = 5f;
    private Rigidbody rb;
    public Vector3 hunterVel;
    public float activeTime = 5f;
    public float activeTimeCounter;
    public int damage = 1;

    // Start is called before the first frame update
    void Start()
    {
        target = GameManager.gm.vampire;
        hunterVel = Vector3.zero;
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        // The direction starts at zero and is first chosen after changeDirTime, so a new hunter
        // stands still for its first second.
        changeDirCounter += Time.deltaTime;
        activeTimeCounter += Time.deltaTime;
        if (changeDirCounter >= changeDirTime){
            changeDirCounter = 0;
            chooseDir();
        }
        rb.velocity = hunterVel * hunterSpeed;

        if(activeTimeCounter >= activeTime){
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// When both gaps are at least 0.5, the hunter closes the smaller one first: gaps of x 4 and y
    /// 1 send it up. Once one gap drops below 0.5 it moves along the other; with x 0.2 and y 3 it
    /// goes up, and with both under 0.5 it moves horizontally.
    /// </summary>
    void chooseDir(){
        float y = target.transform.position.y - transform.position.y;
        float x = target.transform.position.x - transform.position.x;

        if (Mathf.Abs(y) <= Mathf.Abs(x) && Mathf.Abs(y) >= 0.5f){
            if (y >= 0){
                hunterVel = new Vector3(0f,1f,0f);
            }else{
                hunterVel = new Vector3(0f,-1f,0f);
            }
        }else if (Mathf.Abs(y) > Mathf.Abs(x) && Mathf.Abs(x) >= 0.5f){
            if (x >= 0){
                hunterVel = new Vector3(1f,0,0f);
            }else{
                hunterVel = new Vector3(-1f,0f,0f);
            }
        }else if (Mathf.Abs(y) <= 0.5f){
            if (x >= 0){
                hunterVel = new Vector3(1f,0,0f);
            }else{
                hunterVel = new Vector3(-1f,0f,0f);
            }
        }else if (Mathf.Abs(x) <= 0.5f){
            if (y >= 0){
                hunterVel = new Vector3(0f,1f,0f);
            }else{
                hunterVel = new Vector3(0f,-1f,0f);
            }
        }else{
            hunterVel = Vector3.zero;
        }

    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "Player"){
            other.gameObject.GetComponent<Health>().changeHealth(-damage);
        }
    }

}
