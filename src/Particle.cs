/*
 * Moves a particle in ten substeps per physics tick, letting the block under it act on it and
 * tracking which chamber it is in. Its trail is drawn with its own Ribbon. It registers with
 * Manager on Start and destroys itself when it stalls or goes more than two seconds without a
 * block acting on it.
 */
using UnityEngine;

public class Particle : MonoBehaviour
{
	public Ribbon ribbonTemplate;

	public Vector3 Velocity = new Vector3(0.0f, 0.0f, 0.0f);

	private Ribbon ribbon;
	public TypeParticle typePart;

	private MeshRenderer meshRenderer;
	public Chamber visitingChamber;

	void Start()
	{
		Manager.Inst.RegisterParticle(this);

		meshRenderer = gameObject.GetComponent<MeshRenderer>();
		// The copy lets this particle's colour change without affecting other particles.
		meshRenderer.sharedMaterial = new Material(meshRenderer.sharedMaterial);
		meshRenderer.sharedMaterial.color = typePart.baseColor;

		if (ribbonTemplate)
		{
			ribbon = Instantiate(ribbonTemplate);
			ribbon.ribbonColor = typePart.ribbonColor;
			ribbon.transform.position = Vector3.forward * transform.position.z;
		}
	}

	void OnDestroy()
	{
		if (ribbon)
		{
			Destroy(ribbon.gameObject);
		}
		// The copied material belongs to this particle alone.
		if (meshRenderer)
		{
			Destroy(meshRenderer.sharedMaterial);
		}
	}

	public void DestroyParticle()
	{
		// Setting the flag first makes FixedUpdate stop at its next check; unregistering also
		// clears the particle from every chamber.
		partWillDestroy = true;
		Manager.Inst.UnregisterParticle(this);
		Destroy(this.gameObject);
	}

	bool partWillDestroy = false;
	float timeLastInteract = 0.0f;

	Block GetBlock(Vector3 pos)
	{
		const float maxBackRay = 8.0f;
		// Mask of every layer except layer 10.
		int layerBlocks = ~(1 << 10);
		RaycastHit hit;
		// Cast from 8 units behind pos for 16 units forward.
		bool didHit = Physics.Raycast(pos + Vector3.back * maxBackRay, Vector3.forward,
			out hit, maxBackRay * 2.0f, layerBlocks);

		if (didHit)
		{
			Block hitBlock = hit.collider.GetComponent<Block>();
			if (hitBlock)
			{
				return hitBlock;
			}
		}

		return null;
	}

	void FixedUpdate()
	{
		if (partWillDestroy)
			return;

		float deltaTime = Time.fixedDeltaTime;
		int thisSteps = 10;
		for (int i = 0; i < thisSteps; i++)
		{
			// sub-time
			float subDeltaTime = deltaTime / thisSteps;

			// trace block possible collision
			Block affectingBlock = GetBlock(transform.position);

			// trace chamber collision
			Chamber enterChamber = affectingBlock as Chamber;
			if (enterChamber)
			{
				if (enterChamber != visitingChamber)
				{
					// new chamber
					if (visitingChamber)
					{
						// Moving straight from one chamber to another clears the old chamber
						// before entering the new one.
						visitingChamber.ParticleClear(this);
					}
					enterChamber.ParticleEnter(this);
					visitingChamber = enterChamber;
				}
			}
			else
			{
				if (visitingChamber)
				{
					visitingChamber.ParticleClear(this);
					visitingChamber = null;
				}
			}

			// influence
			if (affectingBlock && affectingBlock.InfluenceParticle(this, subDeltaTime))
			{
				timeLastInteract = 0.0f;
			}

			// kill
			if (partWillDestroy)
			{
				return;
			}

			// move
			transform.position += Velocity * subDeltaTime;

			if (ribbon)
			{
				ribbon.transform.position = Vector3.forward * transform.position.z;
				ribbon.UpdateRibbon(transform.position, true);
			}
		}

		// apply drag
		Velocity *= Mathf.Exp(-0.1f * deltaTime);

		// A speed of 200 gives 2.0, doubling brightness and size; the cap of 500 is reached at a
		// speed of 99800.
		float colorMul = Mathf.Min(1.0f + Velocity.magnitude * 0.005f, 500.0f);
		meshRenderer.sharedMaterial.color = typePart.baseColor * colorMul;
		transform.localScale = Vector3.one * colorMul;
		if (ribbon)
		{
			ribbon.SetColor(typePart.baseColor * colorMul);
		}
		// Checked before the timer advances; an interaction in any substep resets it.
		bool needKill = timeLastInteract > 2.0f || Velocity.magnitude < 0.1f;
		timeLastInteract += deltaTime;

		// kill object
		if (needKill)
		{
			DestroyParticle();
		}
	}
}
