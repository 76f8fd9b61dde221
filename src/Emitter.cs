/*
 * A source block that, while enabled and not dragged or a button, spawns a particle of typePart
 * from Template every EjectPeriod seconds of fixed time. Each particle starts just toward negative
 * z of the block and moves along local up at EjectSpeed. Dragging disables the collider and pauses
 * emission.
 */
using UnityEngine;

public class Emitter : Block {
    public float EjectSpeed = 1.0f;
    public bool Enabled = true;
	public float EjectPeriod = 1.0f;
    public TypeParticle typePart;
    public Particle Template;
    public TextMesh partName;

    float LastEject;
    MeshRenderer meshRenderer;
    MeshCollider meshCollider;
    private Color baseColor;
    private bool isDragged;
    // Use this for initialization
    void Start () {
        meshRenderer = gameObject.GetComponent<MeshRenderer>();
        meshCollider = gameObject.GetComponent<MeshCollider>();		
		meshRenderer.sharedMaterial = new Material(meshRenderer.sharedMaterial);
        baseColor = meshRenderer.sharedMaterial.color;
		partName.text = typePart.symbol;
	}

    void EjectParticle()
    {
        if(!Template)
        {
            return;
        }

        // When the manager refuses, the period is still consumed and the emitter waits a full
        // period before trying again.
        if(!Manager.Inst.CanSpawnParticles())
        {
            return;
        }

        Particle part = Object.Instantiate(Template);
        part.transform.position = transform.position - Vector3.forward * 0.2f;
        part.Velocity = transform.up * EjectSpeed;
        part.typePart = typePart;
    }

    // Update is called once per frame
    void FixedUpdate () {
        if(isDragged || IsButton)
        {
            return;
        }
        if(Enabled)
        {
            // The timer starts at zero, so the first particle comes at once; with period 1 and a
            // fixed step of 0.02 the next comes 50 steps later.
            if(LastEject <=0)
            {
                EjectParticle();
                LastEject += EjectPeriod;
            }
            LastEject -= Time.fixedDeltaTime;			
        }
        else
        {
            // Disabling resets the timer, so re-enabling emits immediately.
            LastEject = 0.0f;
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
        // Places the emitter two units below the default base height.
        return -2.0f;
    }
}
