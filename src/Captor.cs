/*
 * A goal block that consumes particles of its type, optionally only inside a speed window, counts
 * them and shows the tally. Once the count reaches particleRequest it activates the manager's
 * finish menu. Dragged or button copies do no counting display or finish check, and the block sits
 * two units below the default base height.
 */
using UnityEngine;

public class Captor : Block {
    public TypeParticle typePart;
    public int particleRequest = 10;
    public float speedRequest = -1;

    int particleCapted;
    public TextMesh partName;
    public TextMesh goalDisplay;
    MeshRenderer meshRenderer;
    MeshCollider meshCollider;

    Color baseColor;
    bool isDragged;
    // Use this for initialization
    void Start ()
    {
        meshRenderer = gameObject.GetComponent<MeshRenderer>();
        meshCollider = gameObject.GetComponent<MeshCollider>();
        meshRenderer.sharedMaterial = new Material(meshRenderer.sharedMaterial);
        baseColor = this.typePart.baseColor;
        meshRenderer.sharedMaterial.color = baseColor;
		partName.text = typePart.symbol;
	}

    void FixedUpdate()
    {
        if (isDragged || IsButton)
        {
            return;
        }
        // Shows e.g. "3/10 at 5m/s"; the speed part appears only when speedRequest is positive.
        string goalTxt = particleCapted + "/" + particleRequest;
        if (speedRequest > 0)
        {
            goalTxt += " at "+speedRequest+"m/s";
        }
        goalDisplay.text = goalTxt;

        // The count never drops, so after the goal is met the menu is re-activated on every fixed
        // step.
        if (particleCapted >= particleRequest)
        {
            Manager.Inst.menuFinish.SetActive(true);
        }
    }

    public override void SetHover(bool Hover)
    {
        meshRenderer.sharedMaterial.color = Hover?Color.red:baseColor;
    }

    public override void SetDrag(bool Drag)
    {
        meshCollider.enabled = !Drag;

        isDragged = Drag;
    }

    public override float BaseHeight()
    {
        return -2.0f;
    }

    public override bool InfluenceParticle(Particle Part, float dt)
    {
        bool goal = false;

        if (Part.typePart == typePart)
        {
            if (speedRequest > 0)
            {

                float Speed = Part.Velocity.magnitude;
                // Accepts speeds strictly between 0.9 and 1.5 times the request: speedRequest 10
                // takes anything between 9 and 15.
                float spdMin = 0.9f * speedRequest;
                float spdMax = 1.5f * speedRequest;
                if (Speed > spdMin && Speed < spdMax)
                {
                    goal = true;
                }
            }
            else
            {
                goal = true;
            }

        }

        if (goal)
        {
            particleCapted += 1;
            Part.DestroyParticle();
        }
        // Returns true even when the particle is of another type or speed and passes on
        // uncaptured.
        return true;
    }
}
