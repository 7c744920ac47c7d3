using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns one of two projectiles per key press, each costing bloodCost health, with a shared
/// cooldown so neither key can fire again until postAttackInterval passes.
/// </summary>
public class Attack : MonoBehaviour
{
    public GameObject bloodBulletPrefab;
    public GameObject batPrefab;
    public int bloodCost = 1;
    public bool canAttack = true;
    public float postAttackInterval = 0.5f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // waitAttack clears canAttack before it first yields, so pressing z and x together fires
        // only the blood track.
        if (Input.GetKeyDown("z") && canAttack){
            Debug.Log("attack blood track");
            Instantiate(bloodBulletPrefab, transform.position, Quaternion.identity);
            GetComponent<Health>().changeHealth(-bloodCost);
            StartCoroutine(waitAttack());
        }
        if (Input.GetKeyDown("x") && canAttack){
            Debug.Log("attack bat");
            Instantiate(batPrefab, transform.position, Quaternion.identity);
            GetComponent<Health>().changeHealth(-bloodCost);
            StartCoroutine(waitAttack());
        }
    }

    /// <summary>
    /// Cooldown runs on scaled time, so it stays frozen while the game is paused; after game over
    /// attacking stays off.
    /// </summary>
    IEnumerator waitAttack(){
        canAttack = false;
        yield return new WaitForSeconds(postAttackInterval);
        canAttack = !GameManager.gm || !GameManager.gm.gameEnd;
    }
}
