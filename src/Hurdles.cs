/*
 * On Start, spawns one hurdleObj copy at each ObjPoints entry, matching its position and rotation
 * and parenting it here.
 */
using UnityEngine;

public class Hurdles : MonoBehaviour
{
    public GameObject hurdleObj;
    public GameObject[] ObjPoints;
    void Start()
    {

        for (int i = 0; i <= ObjPoints.Length - 1; i++)
        {
            GameObject go = Instantiate(hurdleObj, ObjPoints[i].transform.position, ObjPoints[i].transform.rotation);
            go.transform.SetParent(gameObject.transform);
        }

    }
}
