using UnityEngine;

public class NewGameScript2 : MonoBehaviour
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnMouseDown()
    {
        // Clicking loads the scene six build indices past the current one.
        Application.LoadLevel(Application.loadedLevel + 6);
    }
}
