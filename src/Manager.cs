/*
 * Keeps one shared instance that particles and chambers register with. Each frame it turns mouse,
 * wheel and keyboard input into camera moves and block editing. Update works in a fixed order:
 * zoom, one raycast under the cursor, hover or drag handling, the delete and rotate keys, the
 * tooltip refresh, the fastest-particle speed, then keyboard panning and clamping to camLimits.
 * Particles are counted against maxParticleCount, and MusicPlayer reads the speed stored in
 * exitementLevel.
 */
using System.Collections.Generic;
using UnityEngine;

public class Manager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, before any Start in the scene runs, so Particle.Start can register through it.
	/// </summary>
	public static Manager Inst;

	public TextMesh ParticleCounter;
	public TextMesh ParticleSpeed;

	List<Particle> particles = new List<Particle>();
	List<Chamber> chambers = new List<Chamber>();
	int DestructionCount = 0;

	public int maxParticleCount = 50;

	public Transform mouseCursor;

	public GameObject menuObject;
	public GameObject miniMenuObject;
	public GameObject menuQuit;
	public GameObject menuFinish;
	public bool wantMenuObject = true;

	public TextMesh menuBlockName;
	public TextMesh menuBlockDescription;
	public TextMesh menuBlockDescription2;

	private Camera cam;
	private Block lastBlockHover;
	private Vector3 dragStartPos;
	private float dragStartHeight;
	private Block currentBlockDrag;
	/// <summary>
	/// Cursor screen position saved at the end of the previous frame; the mouse pan works from it.
	/// </summary>
	private Vector3 prevPixelMousePosition;
	private Vector3 camStartPosition;
	/// <summary>
	/// Orthographic half-height before the aspect correction.
	/// </summary>
	private float camZoomLevel = 25.0f;

	/// <summary>
	/// While a block is dragged, its z is set to this depth minus 0.1.
	/// </summary>
	private float menuDepth = -29.0f;

	public Rect camLimits;

	public float exitementLevel = 0.0f;

	private void Awake()
	{
		Inst = this;
	}

	void Start()
	{
		cam = FindObjectOfType<Camera>();
		camStartPosition = cam.transform.position;
		menuObject.SetActive(wantMenuObject);
		menuBlockName.text = "";
		menuBlockDescription.text = "";
		menuBlockDescription2.text = "";
	}

	public void RegisterParticle(Particle p)
	{
		particles.Add(p);
	}

	public void UnregisterParticle(Particle p)
	{
		// Every chamber is also told to clear the particle, so none keeps a destroyed one.
		particles.Remove(p);
		for (int i = 0; i < chambers.Count; i++)
		{
			chambers[i].ParticleClear(p);
		}

		DestructionCount++;
	}

	public void RegisterChamber(Chamber p)
	{
		chambers.Add(p);
	}

	public void UnregisterChamber(Chamber p)
	{
		chambers.Remove(p);
	}

	public bool CanSpawnParticles()
	{
		// With the default 50, spawning stops once 50 particles are registered.
		return particles.Count < maxParticleCount;
	}

	void Update()
	{
		// Exit Game
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			menuQuit.SetActive(true);
		}
		// camera zoom level
		if (Input.mouseScrollDelta.y > 0.01f) camZoomLevel *= 0.5f;
		if (Input.mouseScrollDelta.y < -0.01f) camZoomLevel *= 2.0f;
		camZoomLevel = Mathf.Clamp(camZoomLevel, 25.0f, 100.0f);

		if (wantMenuObject)
		{
			// The menus show only at zoom 25, because every other reachable level is at least 50.
			menuObject.SetActive(camZoomLevel < 26.0f);
			miniMenuObject.SetActive(camZoomLevel < 26.0f);
		}

		float deltaTime = Time.deltaTime;
		float standardAspectRatio = 0.5625f;
		// Height over width; the width is kept at least 1 so the division never divides by zero.
		float currentAspectRatio = ((float)Screen.height / Mathf.Max(1, (float)Screen.width));
		// 0.5625 is 9:16. On a taller screen the size grows so the visible width stays the same: a
		// 1080x1920 portrait gives 1.777 / 0.5625 ≈ 3.16, so zoom 25 becomes about 79. Wider
		// screens keep a factor of 1.
		cam.orthographicSize = camZoomLevel * Mathf.Max(1, currentAspectRatio / standardAspectRatio);

		// compute mouse delta
		Vector3 pixelMousePosition = Input.mousePosition;
		Vector3 mousePosition = cam.ScreenToWorldPoint(pixelMousePosition);
		// Both points use the current camera, so their difference is the cursor's own movement in
		// world units.
		Vector3 prevWorldMousePosition = cam.ScreenToWorldPoint(prevPixelMousePosition);

		// update transform
		mousePosition.z = -0.9f;
		if (mouseCursor)
			mouseCursor.position = mousePosition - Vector3.forward * 0.5f;

		// mouse input
		bool mouseDown = Input.GetMouseButton(0);
		bool mouseDownOnce = Input.GetMouseButtonDown(0);

		// raycast
		const float maxBackRay = 100.0f;
		RaycastHit hit;
		// The ray starts 100 units behind the cursor point and runs 200 units forward, so it finds
		// colliders on both sides of that depth.
		bool didHit = Physics.Raycast(mousePosition + Vector3.back * maxBackRay, Vector3.forward,
			out hit, maxBackRay * 2.0f);

		// don't move camera when hitting menu object
		bool rayCastHitMenu = false;
		if (didHit)
		{
			Block hitBlock = hit.collider.GetComponent<Block>();
			// A collider without a Block, or a button block, counts as menu: the mouse won't pan
			// from it, and a block dropped on it is destroyed.
			if (!hitBlock || hitBlock.IsButton)
			{
				rayCastHitMenu = true;
			}
		}

		bool controlKeys = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);

		// Block hover
		Block newBlockHover = null;

		// only if not currently dragging a new block
		if (!currentBlockDrag)
		{
			// if not already dragging
			if (didHit)
			{
				// hit block
				Block hitBlock = hit.collider.GetComponent<Block>();
				if (hitBlock)
				{
					// set tooltip to block
					newBlockHover = hitBlock;

					// handle spawning blocks
					if (mouseDownOnce)
					{
						// Click runs on every fresh press over a block, whether or not a drag
						// follows.
						newBlockHover.Click();
					}

					if (mouseDownOnce && (hitBlock.enableDrag | controlKeys))
					{
						// Holding Shift turns any press into copying, even on a block whose
						// enableDrag is off.
						if (hitBlock.IsButton | controlKeys)
						{
							// if was hover object, stop hovering and becomes drag object
							hitBlock.SetHover(false);

							// The copy is what gets dragged: it is made draggable, not a button,
							// at scale one and centred on the cursor. Its offset is therefore
							// zero, and on drop it goes to the source's BaseHeight.
							currentBlockDrag = Instantiate(hitBlock);
							currentBlockDrag.enableDrag = true;
							currentBlockDrag.IsButton = false;
							currentBlockDrag.transform.localScale = Vector3.one;
							currentBlockDrag.transform.position = mousePosition;

							dragStartPos = currentBlockDrag.transform.position - mousePosition;
							dragStartHeight = currentBlockDrag.BaseHeight();
						}
						else
						{
							// currently dragging
							currentBlockDrag = hitBlock;
							// A moved block keeps its grab offset from the cursor and remembers
							// its own z for the drop.
							dragStartPos = currentBlockDrag.transform.position - mousePosition;
							dragStartHeight = currentBlockDrag.transform.position.z;
							currentBlockDrag.SetDrag(true);
						}
					}
				}
			}

			if (!currentBlockDrag)
			{
				if (mouseDown && !rayCastHitMenu)
				{
					// The previous world point minus the current one moves the camera against the
					// cursor, so the world point under the cursor stays put.
					Vector3 dragOffset = prevWorldMousePosition - mousePosition;
					dragOffset.z = 0.0f;
					cam.transform.position += dragOffset;
				}
			}
		}
		else
		{
			if (mouseDown)
			{
				// rotate
				float rotationAmount = 0.0f;
				if (Input.GetKeyDown(KeyCode.R))
				{
					rotationAmount += 90.0f;
				}
				if (Input.GetKeyDown(KeyCode.T))
				{
					rotationAmount -= 90.0f;
				}
				if (Mathf.Abs(rotationAmount) > 0.01f)
				{
					// The grab offset turns by the same angle, so the block stays lined up with
					// the cursor after rotating.
					currentBlockDrag.transform.RotateAround(mousePosition, Vector3.forward, rotationAmount);
					Quaternion rot = Quaternion.Euler(0.0f, 0.0f, rotationAmount);
					dragStartPos = rot * dragStartPos;
				}

				// drag
				{
					Vector3 newP = mousePosition + dragStartPos;
					// snap on grid
					float gridSize = 2.0f;
					// Adding 0.5 before Floor rounds to the nearest multiple of 2: x = 3.1 gives
					// Floor(2.05) * 2 = 4, and x = 2.9 gives Floor(1.95) * 2 = 2.
					newP.x = Mathf.Floor(newP.x / gridSize + 0.5f) * gridSize;
					newP.y = Mathf.Floor(newP.y / gridSize + 0.5f) * gridSize;
					Vector3 moveByOffset = (newP - currentBlockDrag.transform.position);
					currentBlockDrag.transform.position += moveByOffset;
					currentBlockDrag.transform.position += Vector3.forward * (menuDepth - 0.1f - currentBlockDrag.transform.position.z);
				}
			}

			if (!mouseDown)
			{
				currentBlockDrag.SetDrag(false);

				// A release over a menu collider or a button discards the block; anywhere else it
				// goes back to the depth saved when the drag began.
				if (rayCastHitMenu)
				{
					if (!currentBlockDrag.IsButton)
					{
						// if comes from button, don't destroy
						// else, destroy dragged object
						Destroy(currentBlockDrag.gameObject);

						// Clearing both keeps the hover code below from calling SetHover on the
						// destroyed block.
						lastBlockHover = null;
						newBlockHover = null;
					}
				}
				else
				{
					currentBlockDrag.transform.position += Vector3.forward * (dragStartHeight - currentBlockDrag.transform.position.z);

				}

				currentBlockDrag = null;
			}
		}

		// handle deleting current hover block
		if (newBlockHover && !newBlockHover.IsButton)
		{
			if (Input.GetKeyDown(KeyCode.Delete))
			{
				// Only draggable, non-button blocks can be deleted.
				if (newBlockHover.enableDrag)
				{
					if (lastBlockHover == newBlockHover)
					{
						newBlockHover.SetHover(false);
					}

					Destroy(newBlockHover.gameObject);

					// Nulling both skips the hover-change step below, which would otherwise touch
					// the destroyed object.
					lastBlockHover = null;
					newBlockHover = null;

					// clear tooltip
					menuBlockName.text = "";
					menuBlockDescription.text = "";
					menuBlockDescription2.text = "";
				}
			}

			// handle block placement rotation acording to user's wishes
			if (!currentBlockDrag && newBlockHover && newBlockHover.enableDrag)
			{
				float rotationAmount = 0.0f;
				if (Input.GetKeyDown(KeyCode.R))
				{
					rotationAmount += 90.0f;
				}
				if (Input.GetKeyDown(KeyCode.T))
				{
					rotationAmount -= 90.0f;
				}
				if (Mathf.Abs(rotationAmount) > 0.01f)
				{
					newBlockHover.transform.RotateAround(mousePosition, Vector3.forward, rotationAmount);
				}
			}
		}

		// handle hover object in general
		if (lastBlockHover != newBlockHover)
		{
			if (lastBlockHover)
			{
				lastBlockHover.SetHover(false);

				// clear tooltip
				menuBlockName.text = "";
				menuBlockDescription.text = "";
				menuBlockDescription2.text = "";
			}

			if (newBlockHover)
			{
				newBlockHover.SetHover(true);

				// set tooltip
				menuBlockName.text = newBlockHover.visibleName;
				menuBlockDescription.text = newBlockHover.description;
				menuBlockDescription2.text = newBlockHover.description2;
			}

			lastBlockHover = newBlockHover;
		}

		// compute exitement level
		{
			// Highest speed among the registered particles, or 0 when there are none; MusicPlayer
			// switches layers above 100.
			float maxSpeed = 0.0f;
			for (int i = 0; i < particles.Count; i++)
			{
				maxSpeed = Mathf.Max(maxSpeed, particles[i].Velocity.magnitude);
			}
			exitementLevel = maxSpeed;
		}

		// update particle counter
		if (ParticleCounter)
		{
			ParticleCounter.text = "Active particles: " + particles.Count + " / " + maxParticleCount;
		}

		{
			if (ParticleSpeed)
			{
				ParticleSpeed.text = "Fastest particle: " + Mathf.Round(exitementLevel) + " m/s";
			}
		}

		// Arrow keys pan at 10 world units per second, and H returns the camera to its position at
		// Start.
		float kMove = 10.0f;

		// Move Camera
		if (Input.GetKey(KeyCode.LeftArrow))
			cam.transform.position -= Vector3.right * deltaTime * kMove;
		if (Input.GetKey(KeyCode.RightArrow))
			cam.transform.position += Vector3.right * deltaTime * kMove;
		if (Input.GetKey(KeyCode.UpArrow))
			cam.transform.position += Vector3.up * deltaTime * kMove;
		if (Input.GetKey(KeyCode.DownArrow))
			cam.transform.position -= Vector3.up * deltaTime * kMove;
		if (Input.GetKey(KeyCode.H))
			cam.transform.position = camStartPosition;

		// limit camera range
		{
			// Only x and y are clamped to camLimits, after every kind of pan.
			Vector3 cp = cam.transform.position;
			if (cp.x < camLimits.xMin) cp.x = camLimits.xMin;
			if (cp.x > camLimits.xMax) cp.x = camLimits.xMax;
			if (cp.y < camLimits.yMin) cp.y = camLimits.yMin;
			if (cp.y > camLimits.yMax) cp.y = camLimits.yMax;
			cam.transform.position = cp;
		}

		// Saved last, so next frame's pan starts from this frame's cursor.
		prevPixelMousePosition = pixelMousePosition;
	}
}
