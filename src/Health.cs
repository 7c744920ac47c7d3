/*
 * Tracks the player's health, draining damage points every dropHealthTime seconds and shortening
 * that interval as level time grows. Every change goes through changeHealth, which acts only under
 * the main GameManager outside invincible mode. Outside tutorial mode it applies the change,
 * refreshes the HUD and flashes the sprite red for losses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Health : MonoBehaviour
{

    public int initHealth = 20;
    public int currentHealth = 20;
    public int damage = 1;
    public float dropHealthTime = 5f;
    public float dropHealthCounter;
    public float flashtime = 0.1f;
    public float iSeconds = 0.2f;
    public float diffIncreaseTime = 15f;
    public bool tutorial;

    public AudioClip restoreHealthSound;

    private SpriteRenderer sp;
    private AudioSource source;

    // Start is called before the first frame update
    void Start()
    {
        // Overrides whatever currentHealth was set to in the inspector.
        currentHealth = initHealth;
        sp = GetComponent<SpriteRenderer>();
        source = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        dropHealthCounter += Time.deltaTime;
        if (dropHealthCounter > dropHealthTime){
            changeHealth(-damage);
            // The counter resets to 0, dropping any overshoot.
            dropHealthCounter = 0;
        }

        // Later checks overwrite earlier ones. With diffIncreaseTime 15: 4 s from 15 s, still 4 s
        // from 30 to 45 s since nothing matches there, then 3 s, then 2 s with damage 2 from 60 s,
        // 1 s from 80 s and 0.5 s from 100 s.
        if (Time.timeSinceLevelLoad >= diffIncreaseTime && Time.timeSinceLevelLoad < 30f){
            dropHealthTime = 4f;
        }
        if (Time.timeSinceLevelLoad >= 45f && Time.timeSinceLevelLoad < 60f){
            dropHealthTime = 3f;
        }
        if (Time.timeSinceLevelLoad >= 60f){
            dropHealthTime = 2f;
            damage = 2;
        }
        if (Time.timeSinceLevelLoad >= 80f){
            dropHealthTime = 1f;
            damage = 2;
        }
        if (Time.timeSinceLevelLoad >= 100f){
            dropHealthTime = 0.5f;
            damage = 2;
        }
    }

    public void changeHealth(int n){
        if (GameManager.gm && !GameManager.gm.isInvincible) {
            if(n > 0){
                Debug.Log("heal sound");
                source.PlayOneShot(restoreHealthSound, 1f);
            }

            if (!tutorial) {
                currentHealth += n;
                GameManager.gm.healthChanged();
                if(n < 0){
                    // Red flashing lasts iSeconds per point lost: a 5-point hit gives 1 second,
                    // five red-white cycles of 0.2 s each.
                    StartCoroutine(flashing(-n));
                }
            }
        }
    }
    public int getCurrentHealth(){
        return currentHealth;
    }
    
    IEnumerator flashing(int n){
        var endTime = Time.time + iSeconds *  n;
        while (Time.time < endTime) {
            sp.color = Color.red;
            yield return new WaitForSeconds(flashtime);
            sp.color = Color.white;
            yield return new WaitForSeconds(flashtime);
        }
    }
}
