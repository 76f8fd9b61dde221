/*
 * A reaction vessel. Particles inside are recorded by type through ParticleEnter and
 * ParticleClear, and each fixed step every reaction in book is tried against that record. A
 * reaction fires when each input finds a distinct recorded particle of its type moving at 0.9 to
 * 1.5 times the required speed; those particles are destroyed, one particle per output is spawned
 * from Template, and a tinted explosion animation plays. Non-button chambers register with the
 * manager on start and unregister on destroy. Particles moving through are kept aligned with the
 * local up axis.
 */
using System.Collections.Generic;
using UnityEngine;

public class Chamber : Block {
    class ParticleRecord
    {
        public List<Particle> particles = new List<Particle>();
    }

    public Color baseColor = Color.white;
    public Material mat;
    public TypeReactionList book;
    public Particle Template;

    public MeshRenderer explosion;
    private float expAnimation = 1.0f;

    /// <summary>
    /// Records are created per type on first entry and afterwards only emptied, never removed.
    /// </summary>
    private Dictionary<TypeParticle, ParticleRecord> content = new Dictionary<TypeParticle, ParticleRecord>();

    private MeshRenderer meshRenderer;
    private MeshCollider meshCollider;

    // Use this for initialization
    void Start () {
		if( !IsButton)
        {
            Manager.Inst.RegisterChamber(this);
        }
        InitMeshes();

        explosion.sharedMaterial = new Material(explosion.sharedMaterial);

        explosion.sharedMaterial.SetFloat("_Seed", Random.value * 100);
        explosion.sharedMaterial.SetFloat("_Anim", 0.0f);
    }

    private void OnDestroy()
    {
        if (!IsButton)
        {
            Manager.Inst.UnregisterChamber(this);
        }
    }

    public void ParticleEnter(Particle p)
    {
        ParticleRecord pr;
         
        if(content.TryGetValue(p.typePart,out pr))
        {
            pr.particles.Add(p);
        }
        else
        {
            pr = new ParticleRecord();
            pr.particles.Add(p);
            content.Add(p.typePart, pr);
        }
    }

    /// <summary>
    /// A type with no record, or a particle not in the list, leaves the contents unchanged.
    /// </summary>
    public void ParticleClear(Particle p)
    {
        ParticleRecord pr;
        if (content.TryGetValue(p.typePart, out pr))
        {
            pr.particles.Remove(p);
        }
    }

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

    /// <summary>
    /// Only typePart becomes the new particle's type; the other three types only tint the
    /// explosion. Nothing happens, including the animation, if there is no Template or the manager
    /// refuses spawning.
    /// </summary>
    private void EjectParticle(TypeParticle typePart, TypeParticle part2, TypeParticle part3, TypeParticle part4, float EjectSpeed)
    {
        if (!Template)
        {
            return;
        }
        if(!Manager.Inst.CanSpawnParticles())
        {
            return;
        }

        expAnimation = 0.0f;

        float coef = 1.0f;
        explosion.sharedMaterial.SetColor("_Color2", coef * typePart.baseColor);
        // Missing input types yield Color.clear, so a one-input reaction shows just two colours.
        explosion.sharedMaterial.SetColor("_Color", part2 ? (coef * part2.baseColor) : Color.clear);
        explosion.sharedMaterial.SetColor("_Color3", part3 ? (coef * part3.baseColor) : Color.clear);
        explosion.sharedMaterial.SetColor("_Color4", part4 ? (coef * part4.baseColor) : Color.clear);

        Particle part = Object.Instantiate(Template);
        part.typePart = typePart;
        // Spawns 6 units along local up and 1.8 units toward negative z, moving along local right.
        part.transform.position = transform.position + transform.up * 6.0f + Vector3.forward * (-1.8f);
        part.Velocity = transform.right * EjectSpeed;
    }

    // Update is called once per frame
    void Update () {
        if(expAnimation<1.0f)
        {
            // At 1.732 per second the animation runs from 0 to 1 in about 0.58 seconds, then is
            // clamped and stops updating.
            expAnimation += Time.deltaTime * 1.732f;
            if(expAnimation >= 1.0f)
            {
                expAnimation = 1.0f;
            }
            explosion.sharedMaterial.SetFloat("_Anim", expAnimation);
        }
    }

    int logUpdate;
    void FixedUpdate()
    {
        if (book)
        {
            foreach (TypeReaction tReact in book.reactions)
            {
                // A fresh list per reaction; together with the Contains check it makes a reaction
                // with two identical inputs need two distinct particles.
                List<Particle> particles2Destroy = new List<Particle>();

                bool isAllInput = true;
                foreach (TypeReaction.TypeReactant part in tReact.inputs)
                {
                    bool found = false;

                    ParticleRecord pr;
                    if(content.TryGetValue(part.part,out pr))
                    {
                        foreach(Particle p in pr.particles)
                        {
                            float Speed = p.Velocity.magnitude;
                            float spdMin = 0.9f*part.speed;
                            float spdMax = 1.5f * part.speed;
                            if(Speed > spdMin && Speed<spdMax && !particles2Destroy.Contains(p))
                            {
                                found = true;
                                particles2Destroy.Add(p);
                                // Takes the first particle in range, so each input consumes
                                // exactly one.
                                break;
                            }
                        }
                    }

                    if (!found)
                    {
                        isAllInput = false;
                        // Stops at the first unmatched input, so nothing is consumed unless all
                        // inputs match.
                        break;
                    }
                }

                if(isAllInput)
                {

                    // These three input types are passed as the extra explosion colours for every
                    // output.
                    TypeParticle part1 = tReact.inputs.Count > 0 ? tReact.inputs[0].part : null;
                    TypeParticle part2 = tReact.inputs.Count > 1 ? tReact.inputs[1].part : null;
                    TypeParticle part3 = tReact.inputs.Count > 2 ? tReact.inputs[2].part : null;

                    foreach (Particle p in particles2Destroy)
                    {
                        p.DestroyParticle();
                    }

                    foreach (TypeReaction.TypeReactant part in tReact.outputs)
                    {
                        {
                            Debug.Log("Eject particle " + part.part.visibleName);
                            EjectParticle(part.part, part1, part2, part3, part.speed);
                        }
                    }
                }

            }
        }
    }

    /// <summary>
    /// Only aligns motion with local up and recentres the particle; reactions are handled in
    /// FixedUpdate, not here.
    /// </summary>
    public override bool InfluenceParticle(Particle Part, float dt)
    {
        // Check if there is a collision or go through
        Vector3 vect = transform.up;

        float dot = Vector3.Dot(Part.Velocity, vect);
        float Speed = Part.Velocity.magnitude;
        bool check = (Mathf.Abs(dot / Speed) > 0.7f);
        if (Speed > 0.01f & check)
        {
            Part.Velocity = vect * dot;
            if (Part.Velocity.magnitude > 0.01f)
            {
                Part.Velocity *= Speed / Part.Velocity.magnitude;
            }

            var vectPart = Part.transform.position - transform.position;
            vectPart.z = 0;
            float dotPart = Vector3.Dot(vectPart, transform.right);
            Part.transform.position -= transform.right * dotPart;

        }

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
