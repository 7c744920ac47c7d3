using UnityEngine;

/// <summary>
/// Fires one bullet prefab every fireTime seconds from the hunter's position for as long as it is
/// enabled.
/// </summary>
public class HunterAttack : MonoBehaviour
{
    public GameObject bulletPrefab;
    public float fireTime = 3f;
    public float fireCounterTime;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        fireCounterTime += Time.deltaTime;
        if (fireCounterTime >= fireTime){
            fireCounterTime = 0;
            Instantiate(bulletPrefab, transform.position, Quaternion.identity);
        }
    }
}
