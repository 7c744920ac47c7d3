/*
 * Drives one projectile fired by Attack, either a blood track or a bat, told apart by tag: it
 * plays a sound, flies along the player's shooting direction and expires after existTime seconds.
 * Hitting a Human or Hybrid heals the player by the target's blood, raises risk for humans and
 * removes both objects. For a blood track it also teleports the player to where the target stood.
 */
using UnityEngine;

public class BloodBullet : MonoBehaviour
{
    public AudioClip bloodSound;
    public AudioClip batSound;
    public AudioClip teleport;
    public int damage = 1;
    public float bloodBulletSpeed = 6f;
    public float existTime = 2f;
    public float counterTime;
    private Rigidbody rb;
    private AudioSource source;

    void Awake()
    {
        source = GetComponent<AudioSource>();
    }
    void Start()
    {
        rb = GetComponent<Rigidbody>();

        if(gameObject.tag == "BloodBullet"){
            source.PlayOneShot(bloodSound , 1f);
        }else{
            source.PlayOneShot(batSound , 1f);
        }

        // Both branches replace the Vector3.down default; the tutorial manager is used when the
        // main one is absent.
        Vector3 dir = Vector3.down;
        if (GameManager.gm){
            dir = GameManager.gm.vampire.GetComponent<PlayerMovement>().getShootingDir();
        }else{
            dir = GameManagerTutorial.gm.vampire.GetComponent<PlayerMovement>().getShootingDir();
        }
        rb.velocity = dir * bloodBulletSpeed;
    }

    // Update is called once per frame
    void Update()
    {
        counterTime += Time.deltaTime;
        if(counterTime >= existTime){
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "Human" || other.gameObject.tag == "Hybrid"){
            // The target's collider goes off at once, so it raises no more trigger hits before its
            // deferred destruction.
            other.gameObject.GetComponent<BoxCollider>().enabled = false;
            Debug.Log("hit");
            if (GameManager.gm){
                Health h = GameManager.gm.vampire.GetComponent<Health>();
                h.changeHealth(other.gameObject.GetComponent<Movement>().getBlood());
                // Called here as well, so the HUD refreshes even when changeHealth skips its own
                // update in invincible or tutorial mode.
                GameManager.gm.healthChanged();
            }
            if(other.gameObject.tag == "Human"){
                // Humans are parented under the room's Instantiation, which holds the risk count.
                Instantiation i = other.gameObject.transform.parent.gameObject.GetComponent<Instantiation>();
                i.changeRisk(1);
            }
            Vector3 pos = other.gameObject.transform.position;
            Destroy(other.gameObject);
            Destroy(gameObject);
            // Destroy is deferred to the end of the frame, so this block still runs; the sound
            // plays at the target's spot, apart from this object, so its end does not cut it off.
            if(gameObject.tag == "BloodBullet"){
                AudioSource.PlayClipAtPoint(teleport , pos , 1f);
                if (GameManager.gm){
                    GameManager.gm.vampire.transform.position = pos;
                }else{
                    GameManagerTutorial.gm.vampire.transform.position = pos;
                }
                
            }
        }
    }
}
