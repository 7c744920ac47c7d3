/*
 * Spawns the room's creatures as its children: humans and hybrids on separate timers at random
 * spots away from the player, capped at maxNum children, plus hunters. It holds the risk count
 * that BloodBullet raises for each human eaten; at 5 it places a hunter beside the player and
 * resets risk. Outside tutorial mode, hybrid spawns slow down and recurring hunters start as level
 * time grows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Instantiation : MonoBehaviour
{
    public GameObject hybridPrefab;
    public GameObject humanPrefab;
    public GameObject hunterPrefab;
    public float instanHumanTime = 3f;
    public float instanHumanCounter;
    public float instanHybridTime = 4f;
    public float instanHybridCounter;
    public float roomRangeX = 13.5f;
    public float roomRangeY = 13.5f;
    public int risk;
    public int maxNum = 15;
    public bool tutorial;
    public float diffIncreaseTime = 15f;
    public float hunterDiffCounter;
    public float hunterDiffTime = 10f;
    private GameObject target;
    
    // Start is called before the first frame update
    void Start()
    {
        if (GameManager.gm){
            target = GameManager.gm.vampire;
            inst(humanPrefab);
            inst(humanPrefab);
            inst(hybridPrefab);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (risk >= 5){
            createHunter();
            // Risk resets at once, but the HUD keeps showing 5/5 until riskUpdateDelay refreshes
            // it three seconds later.
            risk = 0;
            StartCoroutine(riskUpdateDelay());
        }
        if (!tutorial) {
            hunterDiffCounter += Time.deltaTime;
            instanHumanCounter += Time.deltaTime;
            instanHybridCounter += Time.deltaTime;
            // childCount includes hunters parented here, so every creature shares the maxNum cap.
            if (instanHumanCounter >= instanHumanTime && transform.childCount < maxNum){
                inst(humanPrefab);
                instanHumanCounter = 0;
            }
            if (instanHybridCounter >= instanHybridTime && transform.childCount < maxNum){
                inst(hybridPrefab);
                instanHybridCounter = 0;
            }

            // With diffIncreaseTime 15, hybrids come every 5 s from 15 s, 6 s from 30 s, 8 s from
            // 45 s and 10 s from 60 s; the human interval stays fixed.
            if(Time.timeSinceLevelLoad >= diffIncreaseTime){
                instanHybridTime = 5f;
            }
            if(Time.timeSinceLevelLoad >= 2 * diffIncreaseTime){
                instanHybridTime = 6f;
            }
            if(Time.timeSinceLevelLoad >= 3 * diffIncreaseTime){
                instanHybridTime = 8f;
            }
            if(Time.timeSinceLevelLoad >= 4 * diffIncreaseTime){
                instanHybridTime = 10f;
            }

            // The hunter counter runs from level start, so the first recurring hunter appears at
            // 90 s, then every 10 s, every 6 s from 120 s and every 4 s from 150 s; these spawns
            // skip the maxNum check.
            if (Time.timeSinceLevelLoad >= 6 * diffIncreaseTime && hunterDiffCounter >= hunterDiffTime){
                inst(hunterPrefab);
                hunterDiffCounter = 0;
            }
            if (Time.timeSinceLevelLoad >= 8 * diffIncreaseTime){
                hunterDiffTime = 6f;
            }
            if (Time.timeSinceLevelLoad >= 10 * diffIncreaseTime){
                hunterDiffTime = 4f;
            }
        }
    }
    public void changeRisk(int n){
        risk += n;
        if (GameManager.gm){
            GameManager.gm.riskChanged();
        }else{
            GameManagerTutorial.gm.riskChanged();
        }
        
    }

    public int getRisk(){
        return risk;
    }

    void createHunter(){
        Vector3 v = Vector3.zero;
        float x = 0;
        float y = 0;
        int xd = Random.Range(0,2);
        int yd = Random.Range(0,2);

        // A side is drawn at random but overridden near a wall: with roomRangeX 13.5 and the
        // player at local x 12, past 10.5, the negative offset is always taken. The y offset
        // follows the same rule with 1 to 3 units.
        if(xd == 0 && target.transform.localPosition.x <= roomRangeX - 3){
            x = Random.Range(2f,5f);
        }else if(xd == 1 && target.transform.localPosition.x >= -roomRangeX + 3){
            x = Random.Range(-2f,-5f);
        }else{
            if(target.transform.localPosition.x <= roomRangeX - 3){
                x = Random.Range(2f,5f);
            }else{
                x = Random.Range(-2f,-5f);
            }
        }


        if(yd == 0 && target.transform.localPosition.y <= roomRangeY - 3){
            y = Random.Range(1f,3f);
        }else if(yd == 1 && target.transform.localPosition.y >= -roomRangeY + 3){
            y = Random.Range(-1f,-3f);
        }else{
            if(target.transform.localPosition.y <= roomRangeY - 3){
                y = Random.Range(1f,3f);
            }else{
                y = Random.Range(-1f,-3f);
            }
        }
        v = new Vector3(target.transform.position.x + x, target.transform.position.y + y, 0);
        GameObject h = Instantiate(hunterPrefab, v , Quaternion.identity);
        h.transform.parent = gameObject.transform;
    }

    Vector3 randomPos(){
        float x = Random.Range(-roomRangeX , roomRangeX);
        // Rerolls each coordinate until it lies outside a band around the player, x outside [px-5,
        // px+7] and y outside [py-5, py+5]; with the player at the origin, x falls in [-13.5, -5)
        // or (7, 13.5].
        while (x <= target.transform.position.x + 7 && x >= target.transform.position.x - 5){
            x = Random.Range(-roomRangeX , roomRangeX);
        }
        float y = Random.Range(-roomRangeY , roomRangeY);
        while (y <= target.transform.position.y + 5 && y >= target.transform.position.y - 5){
            y = Random.Range(-roomRangeY , roomRangeY);
        }
        return new Vector3(x , y , 0);
    }

    void inst(GameObject prefab){
        GameObject h = Instantiate(prefab, randomPos() , Quaternion.identity);
        // Parenting here lets the maxNum cap count the spawn and lets BloodBullet reach this
        // component through the target's parent.
        h.transform.parent = gameObject.transform;
    }

    IEnumerator riskUpdateDelay() {
        yield return new WaitForSeconds(3f);
        GameManager.gm.riskChanged();
    }
}
