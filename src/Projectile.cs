/*
 * Moves a thrown projectile and decides what each hit does. Until its first contact it is pushed
 * upward in FixedUpdate. Apple triggers count toward the level's No_of_obj goal. Collisions either
 * stick it into the Rotator, freeze it, or end the round when it hits another projectile, a hurdle
 * or spikes. Results go into shared state: Spawner.instance counters and flags,
 * GameManager.Instance level data, the static levelWon flag and the PlayerPrefs keys "Cash" and
 * "level". Knife-throw levels, marked by checkKnifethrowlevel, are won when Spawner's hitCounter
 * reaches zero; other levels are won when the apple count is met.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    /// <summary>
    /// Upward travel in world units per second; at 20 with a 0.02 s physics step the body moves 0.4
    /// units each FixedUpdate.
    /// </summary>
    public float speed = 20f;
    /// <summary>
    /// Set by every collision branch and never cleared here; once true, FixedUpdate stops pushing
    /// the body.
    /// </summary>
    private bool isThrown;
    /// <summary>
    /// Shared win flag read by Spawner.FinishLevel: true sends play to the next level, false to the
    /// game-over screen.
    /// </summary>
    public static bool levelWon=false;
    public Rigidbody2D rigidbody;


    public AudioClip ProjectileHitSound;
    public ParticleSystem ObjHitParticle;
    public ParticleSystem PizzaHitParticle;
    public ParticleSystem HurdleHitParticle;

    bool checkfreeze;

    private void Start()
    {
        // Each new instance clears the shared flag, so a win recorded by an earlier projectile is
        // reset when the next one starts.
        levelWon = false;
    }
 private void FixedUpdate()
    {
        if (!isThrown)
        {
            // MovePosition drives the body while it still takes part in physics; inside
            // FixedUpdate, Time.deltaTime returns the fixed step.
            rigidbody.MovePosition(rigidbody.position + Vector2.up * speed * Time.deltaTime);
        }

    }



    private void OnTriggerEnter2D(Collider2D col)
    {
        // Apples arrive as triggers, so they are handled here instead of in OnCollisionEnter2D,
        // and isThrown stays false so the projectile keeps flying.
        if (col.tag=="Apple")
        {
            ObjHitParticle.Play();
            GameManager.Instance.SmileyCounter++;

            // Each apple adds one to the saved cash total, and the shop's cash label is refreshed
            // from the stored value.
            PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") + 1);
            ShopControlScript.instance.cashText.text = PlayerPrefs.GetInt("Cash").ToString();

            Destroy(col.gameObject);
            // Win check for apple levels: with No_of_obj 3, the third apple takes SmileyCounter
            // from 2 to 3 and ends the level.
            if(GameManager.Instance.levelNumber[GameManager.Instance.levelCounter].No_of_obj==GameManager.Instance.SmileyCounter)
            {
                // Snapshot of every object tagged Projectile still in the scene, stored on
                // GameManager.
                GameManager.Instance.projectileobj= GameObject.FindGameObjectsWithTag("Projectile");
             
                UI_Manager.instance.FireBtn.SetActive(false);
              
                // Progress is saved and levelWon set only if no crash has already ended the round;
                // WinGame runs either way, and FinishLevel later reads levelWon to choose the next
                // level or game over.
                if (!Spawner.instance.GameOver)
                {
                    PlayerPrefs.SetInt("level", GameManager.Instance.levelCounter + 1);
                    levelWon = true;
                }
                    
                FindObjectOfType<Spawner>().WinGame();
            }       
           
        }
    }


    /// <summary>
    /// Once Spawner.GameOver is set, only the final else branch runs: the projectile stops being
    /// driven and falls freely.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D col)
    {
        if (!Spawner.instance.GameOver)
        {
           
            // Ice block: the projectile stops, an IceCircle is spawned on the pizza as its child,
            // the countdown text is shown and the block is destroyed.
            if (col.gameObject.tag=="iceblock")
            {
                
                isThrown = true;

                GameObject TimeFreeze = Instantiate(GameManager.Instance.IceCircle, GameManager.Instance.PizzaPreb.transform.position, GameManager.Instance.PizzaPreb.transform.rotation);
                TimeFreeze.transform.SetParent(GameManager.Instance.PizzaPreb.transform);
                
                GameManager.Instance.timecounter.gameObject.SetActive(true);

                // Clearing constraints lets the Rigidbody2D move and rotate freely again.
                gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;

                Destroy(col.gameObject);
                
                // The projectile's collider is switched off and it joins knife_collider; when the
                // countdown ends, timecounter either re-enables the collider or destroys the
                // projectile.
                gameObject.GetComponent<PolygonCollider2D>().enabled = false;
                Spawner.instance.knife_collider.Add(gameObject);
            }

            // Freeze object: the projectile sticks to the pizza through parenting and, as in the
            // ice case, waits in knife_collider with its collider off.
            if (col.gameObject.tag=="Freeze")
            {
                transform.SetParent(GameManager.Instance.PizzaPreb.transform);
                isThrown = true;
               
                gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
                
                gameObject.GetComponent<PolygonCollider2D>().enabled = false;
                Spawner.instance.knife_collider.Add(gameObject);
            }
            // Rules for knife-throw levels; the else branch further down handles the other level
            // type.
            if (GameManager.Instance.levelNumber[GameManager.Instance.levelCounter].checkKnifethrowlevel)
            {
                // Short camera shake on any contact in this mode.
                CameraShake.instance.shakeDuration = 0.01f;
                if (col.gameObject.tag == "Projectile")
                {
                    Spawner.instance.GameOver = true;


                    // This penalty runs only for the first projectile-on-projectile contact until
                    // NextRotator clears checkCol_projectile.
                    if (!Spawner.instance.checkCol_projectile)
                    {
                        // Here hitCounter goes up by one, while each Rotator hit lowers it; the
                        // level is won only when it reaches zero.
                        Spawner.instance.hitCounter++;
                        UI_Manager.instance.gameover_text.text = "You wasted knifes.";
                        // checkhit tells Continue that a specific failure message is already set,
                        // so its default message is not applied.
                        Spawner.instance.checkhit = true;
                        HurdleHitParticle.Play();


                        isThrown = true;

                        gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
                        // Continue is started on Spawner, so it keeps running after this
                        // projectile is destroyed two seconds later.
                        Spawner.instance.StartCoroutine(Spawner.instance.Continue());
                        UI_Manager.instance.FireBtn.SetActive(false);
                        Destroy(gameObject, 2f);
                        PlaySound();

                        Spawner.instance.checkCol_projectile = true;
                        // Counts each knife lost this way; NextRotator sets it back to zero.
                        Spawner.instance.AgainAdd_knifeCounter += 1;
                    }


                }
                else
                  if (col.gameObject.tag == "Hurdle")
                {

                    // Hurdle hit: the round is lost with its own message, the projectile drops
                    // free and is removed after three seconds, and Continue decides the outcome.
                    Spawner.instance.GameOver = true;
                    UI_Manager.instance.gameover_text.text = "You must hit pizza.";
                    Spawner.instance.checkhit = true;
                    HurdleHitParticle.Play();
                    isThrown = true;

                    gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
                    Spawner.instance.StartCoroutine(Spawner.instance.Continue());
                    UI_Manager.instance.FireBtn.SetActive(false);
                    Destroy(gameObject, 3f);
                    PlaySound();

                    Spawner.instance.AgainAdd_knifeCounter += 1;

                }
                else
                if (col.gameObject.tag == "spike trap")
                {
                     // Same failure handling as a hurdle, with the spike message.
                     Spawner.instance.GameOver = true;

                 UI_Manager.instance.gameover_text.text = "Don't hit spikes.";
                Spawner.instance.checkhit = true;
                HurdleHitParticle.Play();
                    isThrown = true;

                    gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
                    Spawner.instance.StartCoroutine(Spawner.instance.Continue());
                    UI_Manager.instance.FireBtn.SetActive(false);
                Destroy(gameObject, 3f);
                PlaySound();
                    Spawner.instance.AgainAdd_knifeCounter += 1;

                }
                else
                if (col.gameObject.tag == "Rotator")
                 {                   

                    // Rotator hit: one fewer hit is needed and one point is scored; turning the
                    // body kinematic stops forces acting on it once it is parented to the spinning
                    // Rotator.
                    Spawner.instance.hitCounter--;
                    Spawner.score++;
                    PizzaHitParticle.Play();
                    gameObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;                   
                    isThrown = true;

                    // Last required hit, for example hitCounter going from 1 to 0: the knife
                    // sticks, the apple count resets, progress is saved unless a crash already set
                    // GameOver, and WinGame starts the win sequence.
                    if (Spawner.instance.hitCounter == 0)
                    {                        
                        transform.SetParent(col.transform);
                        
                        UI_Manager.instance.FireBtn.SetActive(false);
                        GameManager.Instance.SmileyCounter = 0;
                        if (!Spawner.instance.GameOver)
                        {
                            PlayerPrefs.SetInt("level", GameManager.Instance.levelCounter + 1);
                            levelWon = true;
                        }
                            
                        // The first child object is enabled whenever the projectile sticks, in
                        // both branches.
                        gameObject.transform.GetChild(0).gameObject.SetActive(true);

                        FindObjectOfType<Spawner>().WinGame();

                    }
                    else
                    {                    
                        gameObject.transform.GetChild(0).gameObject.SetActive(true);
                        // Parenting makes the knife turn with the Rotator.
                        transform.SetParent(col.transform);
                        isThrown = true;
                    }

                }
                // Firebtn sets 0.3 for the last knife in this mode, and any collision of that
                // knife restores normal speed; the exact comparison matches because the same
                // literal is assigned.
                if (Time.timeScale==0.3f)
                {
                    Time.timeScale = 1f;
                }

                

            }
            
           
            else
            {
                // Other level type: Rotator hits only score and stick, and winning comes from the
                // apple count.
                CameraShake.instance.shakeDuration = 0.01f;

                if (col.gameObject.tag == "Rotator")
                    {
                        Spawner.score++;
                        gameObject.transform.GetChild(0).gameObject.SetActive(true);
                
                        gameObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                        PizzaHitParticle.Play();
                        transform.SetParent(col.transform);
                        isThrown = true;
                    }
                    else if (col.gameObject.tag=="Projectile")
                    {                
                        // Knife-on-knife contact ends the round; unlike the knife-throw branch,
                        // hitCounter and AgainAdd_knifeCounter are left unchanged.
                        Spawner.instance.GameOver = true;


                        if (!Spawner.instance.checkCol_projectile)
                        {
                            UI_Manager.instance.gameover_text.text = "You wasted knifes.";
                        Spawner.instance.checkhit = true;
                        HurdleHitParticle.Play();
                        
                        
                        
                          
                        Spawner.instance.StartCoroutine(Spawner.instance.Continue());
                        UI_Manager.instance.FireBtn.SetActive(false);
                      
                        isThrown = true;
                        gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
                        Destroy(gameObject, 3f);
                        PlaySound();

                        Spawner.instance.checkCol_projectile = true;
                    

                        
                    }
                    


                }
                    else
                    if (col.gameObject.tag == "Hurdle")
                    {
                        
                        // A hurdle failure uses the food message in this mode.
                        Spawner.instance.GameOver = true;
                    UI_Manager.instance.gameover_text.text = "You must hit food.";
                    Spawner.instance.checkhit = true;
                    HurdleHitParticle.Play();
                        isThrown = true;
                    
                    gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
                    Spawner.instance.StartCoroutine(Spawner.instance.Continue());
                    UI_Manager.instance.FireBtn.SetActive(false);
                        Destroy(gameObject, 3f);
                        PlaySound();
                    
                    
                    
                }
                else
                if (col.gameObject.tag == "spike trap")
                {
                    // A spike failure is handled like the hurdle case.
                    Spawner.instance.GameOver = true;
                    
                    UI_Manager.instance.gameover_text.text = "Don't hit spikes.";
                Spawner.instance.checkhit = true;
                HurdleHitParticle.Play();


                    
                  
                 

                    Spawner.instance.StartCoroutine(Spawner.instance.Continue());
                    UI_Manager.instance.FireBtn.SetActive(false);
                    
                    isThrown = true;
                    gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
                    Destroy(gameObject, 3f);

                    PlaySound();
                   


                }

            }
            
            

        }
        else
        {
            // The round is already over: only the upward push stops, and the body is freed to
            // fall.
            isThrown = true;
            
            gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
           
        }

    }

    private void OnCollisionExit2D(Collision2D obj)
    {
        
        
    }

    /// <summary>
    /// Plays the hit clip at volume scale 5.7 on this object's AudioSource.
    /// </summary>
    void PlaySound()
    {
        
        GetComponent<AudioSource>().PlayOneShot(ProjectileHitSound, 5.7f);
    }



}
