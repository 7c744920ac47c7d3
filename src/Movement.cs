/*
 * Moves the object in one of eight random directions, choosing anew every changeDirTime seconds,
 * turns it back when its local position reaches the room range, and destroys it after existTime
 * seconds; when tagged Hybrid it damages a touching Player.
 */
using UnityEngine;

public class Movement : MonoBehaviour
{
    public Vector3 vel;
    public float speed = 8f;
    public int blood = 5;
    /// <summary>
    /// Starts above changeDirTime, so with these defaults the first Update picks a direction at
    /// once.
    /// </summary>
    public float dirCounterTime = 3.5f;
    public float changeDirTime = 3f;
    public int damage = 1;
    public float roomRangeX = 14f;
    public float roomRangeY = 14f;
    public float existCounter;
    public float existTime = 20f;

    Rigidbody rb;
    public Vector3 localPos;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        rb.velocity = Vector3.zero;
    }

    void Update()
    {
        existCounter += Time.deltaTime;
        if(existCounter >= existTime) {
            Destroy(gameObject);
        }
        dirCounterTime += Time.deltaTime;
        if (dirCounterTime >= changeDirTime) {
            changeDir();
            dirCounterTime = 0;
        }
        rb.velocity = vel * speed;
        // checkPos runs after velocity is set, so a bounce takes effect on the next frame.
        checkPos();
        localPos = transform.localPosition;
    }

    public int getBlood() {
        return blood;
    }

    void changeDir() {  //random one of the 8 non-zero directions
        int y = 0, x = 0;
        // Range(-1, 2) with ints yields -1, 0 or 1, and the loop retries only while both are 0.
        while(y == 0 && x == 0) {
            y = Random.Range(-1, 2);
            x = Random.Range(-1, 2);
        }
        vel = new Vector3(x, y, 0);
    }

    private void OnTriggerEnter(Collider other) {
        if(this.gameObject.tag == "Hybrid") {
            if (other.gameObject.tag == "Player") { //hurt player
                other.gameObject.GetComponent<Health>().changeHealth(-damage);
                GameManager.gm.healthChanged();
            }
        }
    }

    void checkPos() {   //use localpos to set room boundary to change direction
        // Only the first matching edge applies, so at a corner such as x = -14, y = 14 the object
        // gets (1, 0, 0).
        if(transform.localPosition.x <= -roomRangeX) {
            vel = new Vector3(1, 0, 0);
        }
        else if(transform.localPosition.x >= roomRangeX) {
            vel = new Vector3(-1, 0, 0);
        }
        else if (transform.localPosition.y <= -roomRangeY) {
            vel = new Vector3(0, 1, 0);
        }
        else if (transform.localPosition.y >= roomRangeY) {
            vel = new Vector3(0, -1, 0);
        }
    }
}
