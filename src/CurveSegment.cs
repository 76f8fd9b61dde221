/*
 * A track piece that builds its own strip mesh and collider: a straight run of given length when
 * curve is zero, or an arc of curve quarter-turns of radius size round a centre size to the local
 * right, plus t*length along y, with half-width width. While a particle is on it,
 * InfluenceParticle speeds it up or damps it according to a speed window, then snaps its velocity
 * to the arc tangent or the up axis and pulls it onto the centre line. OnValidate rebuilds only
 * the mesh; the collider is built once in Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class CurveSegment : Block {
    public float width = 1.0f;
    public float length = 1.0f;
    public float size = 10.0f;
    public float curve = 0.0f;
    public float SpeedMultiplier;

    public int subdiv = 10;
    public bool Enabled = true;
    public Color baseColor = Color.white;

    public float minSpeed = -1.0f;
    public float maxSpeed = 10000.0f;

    private MeshRenderer meshRenderer;
    private MeshCollider meshCollider;
    public Material mat;

    // Use this for initialization
    void Start ()
    {
        CreateMesh();
        CreateMeshCollider();
    }

    void OnValidate()
    {
        CreateMesh();
    }
	
	void CreateMesh()
    {
        // Fewer than two subdivisions means no mesh is built.
        if (subdiv < 2)
        {
            return;
        }
        if (!meshRenderer)
        {
            meshRenderer = gameObject.GetComponent<MeshRenderer>();
        }
        if (!meshRenderer)
        {
            meshRenderer = gameObject.AddComponent<MeshRenderer>();
        }
        // A fresh material per rebuild, so hover tinting changes only this piece.
        meshRenderer.sharedMaterial = new Material(mat);
        meshRenderer.sharedMaterial.color = baseColor;
        MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
        if (!meshFilter)
        {
            meshFilter = gameObject.AddComponent<MeshFilter>();
        }
        Mesh mesh = new Mesh();
        List<Vector3> vertices = new List<Vector3>();
        List<Vector2> uvs = new List<Vector2>();
        List<int> triangles = new List<int>();

        // figure out the width and height of each vertice
        var coeff = Mathf.Max(length,(size * curve * Mathf.PI));
        for (var s = 0; s < subdiv; ++s)
        {
            // t runs from 0 to 1.
            float t = (float)s/ (float)(subdiv-1);
            float X = -Mathf.Cos(curve*t*Mathf.PI*0.5f);
            float Y = Mathf.Sin(curve * t * Mathf.PI * 0.5f);
            // Negative curve flips which edge vert0 lies on, keeping the triangle winding facing
            // the same way while the arc turns the other direction.
            var coeffCurv = (curve > -0.01f ? 1.0f : (-1.0f));
            // At t 0, X is -1, so with positive curve vert0 sits at x = width and vert1 at x =
            // -width.
            Vector3 vert0 = new Vector3(X  * (size- width* coeffCurv) + size, Y * (size - width * coeffCurv) + t * length, 0);
            Vector3 vert1 = new Vector3(X  * (size+ width* coeffCurv) + size, Y * (size + width * coeffCurv) + t * length, 0);
            vertices.Add(vert0);
            vertices.Add(vert1);
            uvs.Add(new Vector2(0, t*coeff));
            uvs.Add(new Vector2(1, t * coeff));

            // build subdiv-1 quads, startting from subdiv=1 
            if (s > 0)
            {
                // Each quad joins the previous vertex pair to this one; at s 1 the triangles are
                // (0,3,2) and (0,1,3).
                var index = s * 2;
                // import to check order of triangle vertice to ensure front face
                triangles.Add((index - 2));
                triangles.Add(index + 1);
                triangles.Add(index);
                triangles.Add((index - 2));
                triangles.Add(index - 1);
                triangles.Add(index + 1);
            }
        }

        mesh.vertices = vertices.ToArray();
        mesh.uv = uvs.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        meshFilter.mesh = mesh;
    }

    /// <summary>
    /// Returns without a collider if the renderer or filter is missing; the collider is non-convex
    /// and uses the mesh as built at start.
    /// </summary>
    void CreateMeshCollider()
    {
        var meshRenderer = gameObject.GetComponent<MeshRenderer>();
        if (!meshRenderer)
        {
            return;
        }

        var meshFilter = gameObject.GetComponent<MeshFilter>();
        if (!meshFilter)
        {
            return;
        }
        meshCollider = gameObject.GetComponent<MeshCollider>();
        if(!meshCollider)
        {
            meshCollider = gameObject.AddComponent<MeshCollider>();
        }
        meshCollider.convex = false;
        meshCollider.sharedMesh = meshFilter.mesh;
    }

    // Update is called once per frame
    void Update ()
    {
		
	}

    public override bool InfluenceParticle(Particle Part, float dt)
    {
        bool canGo = true;
        var speed = Part.Velocity.magnitude;
        // A minSpeed of zero or less turns off the lower bound, and maxSpeed at 9999 or above
        // turns off the upper one.
        if(minSpeed>0.0f)
        {
            if (speed < minSpeed)
            {
                canGo = false;
            }
        }
        if (maxSpeed<9999.0f)
        {
            if (speed > maxSpeed)
            {
                canGo = false;
            }
        }

        // With SpeedMultiplier near zero speed is untouched, even outside the window.
        if (Mathf.Abs(SpeedMultiplier)>0.01f)
        {
            if (canGo)
            {
                // Gain speed
                Part.Velocity *= Mathf.Exp(SpeedMultiplier * dt);
            }
            else
            {
                // Outside the window speed decays: with dt 0.02 the factor is about 0.961 per
                // step.
                Part.Velocity *= Mathf.Exp(-2.0f * dt);
            }
        }

        // The arc branch assumes the centre sits size to the local right, matching the mesh.
        if(Mathf.Abs(curve)>0.01)
        {
            // Get closest side
            var posC = transform.position + transform.right*size;
            Vector3 CToBall = Part.transform.position - posC;
            CToBall.z = 0;
            float CToCenter = CToBall.magnitude;
            CToBall.Normalize();

            Vector3 Tangeant = Vector3.Normalize( Vector3.Cross(CToBall, Vector3.back));

            float dot = Vector3.Dot(Part.Velocity, Tangeant);

            float Speed = Part.Velocity.magnitude;
            // Snaps only within about 45 degrees of the tangent, keeps the speed, and moves the
            // particle back to radius size.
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
            if (Speed > 0.01f && Mathf.Abs(dot / Speed) > 0.7f)
            {
                Part.Velocity = vect * dot;
                if (Part.Velocity.magnitude > 0.01f)
                {
                    Part.Velocity *= Speed / Part.Velocity.magnitude;
                }

                // Removes the offset along local right, centring the particle on the straight
                // strip.
                var vectPart = Part.transform.position - transform.position;
                vectPart.z = 0;
                float dotPart = Vector3.Dot(vectPart, transform.right);
                Part.transform.position -= transform.right * dotPart;

            }
        }
        // Returns true on every path.
        return true;
    }

    public override void SetHover(bool Hover)
    {
        meshRenderer.sharedMaterial.color = Hover?Color.red:baseColor;
    }

    public override void SetDrag(bool Drag)
    {
        meshCollider.enabled = !Drag;
    }
}
