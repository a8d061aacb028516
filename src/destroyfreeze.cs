/*
 * Destroys its GameObject seven seconds after it starts.
 */
using UnityEngine;

public class destroyfreeze : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject, 7f);
    }
}
