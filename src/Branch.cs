/*
 * A junction piece that, while a particle is on it, scales the particle's speed exponentially and
 * then either keeps it running straight along the local up axis or bends it round a circular arc
 * toward a side exit. Speed above SpeedCheck normally makes it turn; the half variants invert that
 * rule and add direction checks. The material is cloned from mat so the hover recolouring affects
 * only this piece.
 */
using UnityEngine;

public class Branch : Block {
    public float width = 1.0f;
    public float size = 10.0f;
    public float sideoffset = 1.0f;
    public float SpeedCheck = 20.0f;
    public Color baseColor = Color.white;

    public bool isHalfLeft;
    public bool isHalfRight;
    public float SpeedMultiplier;
    public Material mat;

    private MeshRenderer meshRenderer;
    private MeshCollider meshCollider;

    // Use this for initialization
    void Start()
    {
        InitMeshes();

	}

    /// <summary>
    /// Called from both Start and OnValidate, so editor changes to baseColor show at once; each
    /// call makes a fresh material copy.
    /// </summary>
    private void InitMeshes()
    {
        meshRenderer = gameObject.GetComponent<MeshRenderer>();
        meshRenderer.sharedMaterial = new Material(mat);
        meshRenderer.sharedMaterial.color = baseColor;
        meshCollider = gameObject.GetComponent<MeshCollider>();
    }

    void OnValidate()
    {
        InitMeshes();
    }

    // Update is called once per frame
    void Update ()
    {
		
	}

    /// <summary>
    /// Returns true on every path, whether the particle turned, was aligned or was left alone.
    /// </summary>
    public override bool InfluenceParticle(Particle Part, float dt)
    {
        // Gain speed
        Part.Velocity *= Mathf.Exp(SpeedMultiplier * dt);

        // Check if there is a collision or go through
        bool Collides = Part.Velocity.magnitude > SpeedCheck;
        // For half branches the speed rule is reversed: slow particles turn and fast ones pass
        // straight through.
        if (isHalfLeft || isHalfRight)
        {
            Collides = !Collides;
        }

        if (isHalfLeft || isHalfRight)
        {
            // A dot above 0.7 means moving within about 45 degrees of local right; half-left then
            // forces a turn, and half-right forces one when moving within 45 degrees of local
            // left.
            float dot = Vector3.Dot(Part.Velocity.normalized, transform.right);
            if (isHalfLeft && dot > 0.7f)
            {
                Collides = true;
            }
            if (isHalfRight && dot < -0.7f)
            {
                Collides = true;
            }
        }
        else
        {
            // A full branch forces a turn for any particle heading roughly against local right.
            float dot = Vector3.Dot(Part.Velocity.normalized, transform.right);
            if (dot < -0.7f)
            {
                Collides = true;
            }
        }

        if (Collides)
        {
            // Get closest side
            var posC = transform.position + transform.up * (size + sideoffset);
            var posT = transform.position;
            if (isHalfLeft)
            {
                posT -= transform.right * ( size);
                posT += transform.up * (sideoffset );
            }
            else if (isHalfRight)
            {
                posT += transform.right * (size);
                posT += transform.up * (sideoffset );
            }
            else
            {
                // A particle past posC along up uses the far centre at 2*size+sideoffset up,
                // otherwise the near one at sideoffset up; both sit size to the right.
                var DoRight = Vector3.Dot((Part.transform.position - posC).normalized, transform.up) > 0.0f;
                posT += transform.right * size;
                if (DoRight)
                {
                    posT += transform.up * (2.0f * size + sideoffset);
                }
                else
                {
                    posT += transform.up * (sideoffset);
                }
            }

            // z is dropped so the arc is computed in the XY plane only.
            Vector3 CToBall = Part.transform.position - posT;
            CToBall.z = 0;
            float CToCenter = CToBall.magnitude;
            CToBall.Normalize();

            // Crossing the radial direction with back gives the in-plane direction perpendicular
            // to the radius, i.e. the arc tangent.
            Vector3 Tangeant = Vector3.Normalize(Vector3.Cross(CToBall, Vector3.back));

            float dot = Vector3.Dot(Part.Velocity, Tangeant);

            float Speed = Part.Velocity.magnitude;
            // Snaps only when motion is within about 45 degrees of the tangent; speed is kept, and
            // the particle is moved onto radius size, e.g. CToCenter 9.5 with size 10 pushes it
            // 0.5 outward.
            if (Speed > 0.01f && Mathf.Abs(dot / Speed) > 0.7f)
            {

                Vector3 NewVelocity = Tangeant * dot;
                Part.Velocity = NewVelocity;
                if (Part.Velocity.magnitude > 0.01f)
                {
                    Part.Velocity *= Speed / Part.Velocity.magnitude;
                }
                Part.transform.position += CToBall*(size - CToCenter);
            }
        }
        else
        {
            Vector3 vect = transform.up;

            float dot = Vector3.Dot(Part.Velocity, vect);
            float Speed = Part.Velocity.magnitude;
            // With zero speed the division gives NaN and the comparison is false, so no snap
            // happens.
            bool check = (Mathf.Abs(dot / Speed) > 0.7f);
            if (Speed > 0.01f & check)
            {
                Part.Velocity = vect * dot;
                if (Part.Velocity.magnitude > 0.01f)
                {
                    Part.Velocity *= Speed / Part.Velocity.magnitude;
                }

                // Removes the particle's offset along local right, centring it on the piece's
                // axis.
                var vectPart = Part.transform.position - transform.position;
                vectPart.z = 0;
                float dotPart = Vector3.Dot(vectPart, transform.right);
                Part.transform.position -= transform.right * dotPart;

            }
        }

        return true;
    }

    public override void SetHover(bool Hover)
    {
        meshRenderer.sharedMaterial.color = Hover?Color.red:baseColor;
    }

    /// <summary>
    /// The collider is off while dragged so the piece does not block picking or particles during
    /// placement.
    /// </summary>
    public override void SetDrag(bool Drag)
    {
        meshCollider.enabled = !Drag;
    }
}
