/*
 * Spins the object about its z axis in repeating phases. For 4 to 6 s it turns by a positive angle
 * at a speed drawn from ClockwiseSpeed. It then turns by a negative angle for 5 to 7 s at a speed
 * drawn from AntiClockwiseSpeed.
 */
using UnityEngine;
using System.Collections;




public class Rotator : MonoBehaviour {
    private float speed;
    private float FastTurnSpeed;
    public float[] ClockwiseSpeed;
    public float[] AntiClockwiseSpeed;
    private bool FastTurn=true;

    void Start () {

        speed = ClockwiseSpeed[Random.Range(0, ClockwiseSpeed.Length)];	
        FastTurnSpeed= AntiClockwiseSpeed[Random.Range(0, AntiClockwiseSpeed.Length)];
        FastTurn = false;
        StartCoroutine(SpinCycle());
       
    }
	
	// Update is called once per frame
	void Update () {

        transform.rotation = Quaternion.Lerp(transform.rotation, transform.rotation, speed * Time.deltaTime);

        if (FastTurn)
        {
            transform.Rotate(0f, 0f, -FastTurnSpeed * Time.deltaTime);
        }
        else
        {
            transform.Rotate(0f, 0f, speed * Time.deltaTime);
        }
		
	}



    IEnumerator SpinCycle()
    {      
        speed = ClockwiseSpeed[Random.Range(0, ClockwiseSpeed.Length)];
        yield return new WaitForSeconds(Random.Range(4f, 6f));

        FastTurn = true;
        FastTurnSpeed = AntiClockwiseSpeed[Random.Range(0, AntiClockwiseSpeed.Length)];
        yield return new WaitForSeconds(Random.Range(5f, 7f));
        // Calling Start again redraws both speeds, clears FastTurn and starts a fresh SpinCycle,
        // so the phases repeat for the object's whole life.
        Start();

    }
}
