/*
 * Runs the five-second freeze countdown: each time the object is enabled the timer restarts at 5,
 * and every frame it counts down and shows the value. At zero, knives in knife_collider within
 * 2.35 units of the pizza get their colliders back. Knives farther away are destroyed and counted
 * in AgainAdd_knifeCounter. The countdown text is then hidden and the Freeze object removed.
 */
using UnityEngine;

public class timecounter : MonoBehaviour {
    public static timecounter instance;

    [HideInInspector]
    public float time;

	void OnEnable ()
    {
        if (instance == null)
        {
            instance = this;
        }

        time = 5f;
       
	}

   
	
	// Update is called once per frame
	void Update () {
        

        time -= Time.deltaTime;
        GameManager.Instance.timecounter.text = time.ToString();

        if (time <=0)
        {
            foreach (GameObject collider in Spawner.instance.knife_collider)
            {
                 float distance = Vector3.Distance(GameManager.Instance.PizzaPreb.transform.position, collider.transform.position);
                if (distance <= 2.35f)
                {
                    collider.GetComponent<PolygonCollider2D>().enabled = true;
                }
                else
                {
                    Spawner.instance.AgainAdd_knifeCounter++;
                     Destroy(collider);
                 }   
            }
            GameManager.Instance.timecounter.gameObject.SetActive(false);
            Destroy(GameObject.FindGameObjectWithTag("Freeze"));
        }
	}
}
