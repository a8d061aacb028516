/*
 * Draws two image buttons in the top-left corner on every GUI pass: one loads scene 0, the other
 * reloads the current scene.
 */
using UnityEngine;

public class OnScreenButtons : MonoBehaviour {

    public GUIStyle  HomeButtonTexture;
    public GUIStyle RestartButtonTexture;

    void OnGUI()
    {
        if (GUI.Button(new Rect(8,12,75,80),string.Empty, HomeButtonTexture))
            Application.LoadLevel(0);
        if (GUI.Button(new Rect(80, 12, 75, 80), string.Empty, RestartButtonTexture))
            Application.LoadLevel(Application.loadedLevel);
    }

}
