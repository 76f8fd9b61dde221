/*
 * A clickable menu block. Click checks its flags in order, acting on the first one set: load the
 * next scene by build index, quit the application, or load levelIndex. With no flag set it toggles
 * TargetToggle and deactivates each still-active object in ToDisable. Hovering tints its cloned
 * material red.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class ButtonMenu : Block {
    public GameObject TargetToggle;
    public List<GameObject> ToDisable;

    public bool clicFinishLevel;
    public bool clicQuitGame;
    public bool loadLevel;
    public int levelIndex;

    private MeshRenderer meshRenderer;
    private Color baseColor;
    // Start is called before the first frame update
    void Start()
    {
        meshRenderer = gameObject.GetComponent<MeshRenderer>();
        // Cloning means the red hover tint changes only this button; baseColor is read from the
        // clone for restoring.
        meshRenderer.sharedMaterial = new Material (meshRenderer.sharedMaterial);
        baseColor = meshRenderer.sharedMaterial.color;
	}

    // Update is called once per frame
    void Update ()
    {
		
	}

    public override void SetHover(bool Hover)
    {
        meshRenderer.sharedMaterial.color = Hover?Color.red:baseColor;
    }

    public override void Click()
    {
        if (clicFinishLevel)
        {
            Scene scene = SceneManager.GetActiveScene();
            // For example, an active scene at build index 2 loads index 3.
            SceneManager.LoadScene(scene.buildIndex + 1);
            return;
        }
        else if (clicQuitGame)
        {
            Application.Quit();
            return;
        }
        else if (loadLevel)
        {
            SceneManager.LoadScene(levelIndex);
            return;
        }


        if (TargetToggle)
        {
            TargetToggle.SetActive(!TargetToggle.activeSelf);
        }

        // Null entries are skipped, and already-inactive objects are left untouched.
        foreach (GameObject g in ToDisable)
        {
            if (g)
            {
                if (g.activeSelf)
                {
                    g.SetActive(false);
                }
            }
        }
    }
}
