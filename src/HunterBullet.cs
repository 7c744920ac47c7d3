/*
 * Moves a hunter shot in a fixed direction chosen by its object name, removes it after
 * bulletExistTime seconds and takes damage points from the player it touches.
 */
using UnityEngine;

public class HunterBullet : MonoBehaviour
{
    public float bulletSpeed = 5f;
    public float bulletExistTime = 2f;
    public int damage = 5;
    public Vector3 bulletVel;
    public float counterTime;
    private Rigidbody rb;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        bulletVel = Vector3.zero;
        // The twelve names map to directions 30 degrees apart, though not in angular order: _0
        // points up, _1 to 30 degrees, _3 right, _9 left. Any other name leaves the vector zero,
        // which Normalize keeps as zero, so the shot stays still.
        if(gameObject.name == "Hunter_Bullet_0"){
            bulletVel = new Vector3(0f,1f,0f);
        }else if(gameObject.name == "Hunter_Bullet_1"){
            bulletVel = new Vector3(Mathf.Sqrt(3),1f,0f);
        }else if(gameObject.name == "Hunter_Bullet_2"){
            bulletVel = new Vector3(1f,Mathf.Sqrt(3),0f);
        }else if(gameObject.name == "Hunter_Bullet_3"){
            bulletVel = new Vector3(1,0,0f);
        }else if(gameObject.name == "Hunter_Bullet_4"){
            bulletVel = new Vector3(Mathf.Sqrt(3),-1,0f);
        }else if(gameObject.name == "Hunter_Bullet_5"){
            bulletVel = new Vector3(1,-Mathf.Sqrt(3),0f);
        }else if(gameObject.name == "Hunter_Bullet_6"){
            bulletVel = new Vector3(0f,-1,0f);
        }else if(gameObject.name == "Hunter_Bullet_7"){
            bulletVel = new Vector3(-1,-Mathf.Sqrt(3),0f);
        }else if(gameObject.name == "Hunter_Bullet_8"){
            bulletVel = new Vector3(-Mathf.Sqrt(3),-1,0f);
        }else if(gameObject.name == "Hunter_Bullet_9"){
            bulletVel = new Vector3(-1,0,0f);
        }else if(gameObject.name == "Hunter_Bullet_10"){
            bulletVel = new Vector3(-Mathf.Sqrt(3),1,0f);
        }else if(gameObject.name == "Hunter_Bullet_11"){
            bulletVel = new Vector3(-1,Mathf.Sqrt(3),0f);
        }
        // Normalizing makes the diagonal cases as fast as the straight ones: (√3, 1) has length 2,
        // becomes (0.866, 0.5) and at speed 5 gives velocity (4.33, 2.5).
        bulletVel.Normalize();
        rb.velocity = bulletVel * bulletSpeed;
    }

    // Update is called once per frame
    void Update()
    {
        counterTime += Time.deltaTime;
        if(counterTime >= bulletExistTime){
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "Player"){
            other.gameObject.GetComponent<Health>().changeHealth(-damage);
            // Refreshes the HUD again after changeHealth; this reads GameManager.gm directly.
            GameManager.gm.healthChanged();
        }
    }
}
