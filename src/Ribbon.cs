/*
 * Builds a strip mesh of RibbonDetail vertex pairs and uses it as a trail. Each UpdateRibbon call
 * with history shifts the pairs one slot toward the start and places a new pair at the end, spread
 * across the direction of travel. The mesh and a copied material are made in Start and freed on
 * destroy; UpdateRibbon does nothing before then.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ribbon : MonoBehaviour
{
	public Material RibbonMat;
	public Color ribbonColor;
	public float ribSize = 0.4f;

	private Vector3 LastTargetPosition;
	private bool HasLastTargetPosition = false;
	private int RibbonDetail = 20;

	private bool firstUpdate = true;

	private MeshRenderer meshRenderer;
	private Mesh ribbonMesh;

	public void SetColor(Color newColor)
	{
		// Before Start only the field changes, and CreateRibbon applies it later.
		ribbonColor = newColor;
		if (meshRenderer && meshRenderer.sharedMaterial)
		{
			meshRenderer.sharedMaterial.color = ribbonColor;
		}
	}

	private void CreateRibbon()
	{
		// no detail
		if (RibbonDetail < 1)
			return;

		meshRenderer = gameObject.GetComponent<MeshRenderer>();
		if (!meshRenderer)
		{
			meshRenderer = gameObject.AddComponent<MeshRenderer>();
		}
		meshRenderer.sharedMaterial = new Material(RibbonMat);
		meshRenderer.sharedMaterial.color = ribbonColor;

		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		if (!meshFilter)
		{
			meshFilter = gameObject.AddComponent<MeshFilter>();
		}
		ribbonMesh = new Mesh();

		List<Vector3> Vertices = new List<Vector3>();
		List<Vector2> UVs = new List<Vector2>();
		List<int> Triangles = new List<int>();

		Vector3 initSpot = transform.position;
		for (int i = 0; i < RibbonDetail; i++)
		{
			// The UV v value runs from 0 to 1 along the strip: i / 19 for the default 20 pairs.
			float ImScale = ((float)i / (float)(RibbonDetail - 1));
			Vertices.Add(initSpot);
			Vertices.Add(initSpot);
			UVs.Add(new Vector2(0.0f, ImScale));
			UVs.Add(new Vector2(1.0f, ImScale));
			if (i > 0)
			{
				// Pair i is vertices 2i and 2i+1; for i = 1, the triangles are (0,3,2) and
				// (0,1,3), joining pair 0 to pair 1.
				int tri = i * 2;
				// first triangle : (0,0) (0,1) (1,0)
				Triangles.Add(tri - 2);
				Triangles.Add(tri + 1);
				Triangles.Add(tri);
				// secodn triangle : (1,0) (0,1) (1,1)
				Triangles.Add(tri - 2);
				Triangles.Add(tri - 1);
				Triangles.Add(tri + 1);
			}
		}

		ribbonMesh.vertices = Vertices.ToArray();
		ribbonMesh.uv = UVs.ToArray();
		ribbonMesh.triangles = Triangles.ToArray();
		// Fixed wide bounds while every vertex sits at one point; UpdateRibbon replaces them.
		ribbonMesh.bounds = new Bounds(Vector3.zero, Vector3.one * 10.0f);
		meshFilter.mesh = ribbonMesh;
	}

	public void UpdateRibbon(Vector3 NewPosition, bool UpdateHistory)
	{
		if (!ribbonMesh)
			return;

		if (ribbonMesh.vertices.Length > 2)
		{
			Vector3[] Vertices = ribbonMesh.vertices;

			// Num indexes the last pair, which holds the newest point.
			int Num = Vertices.Length - 2;
			// After the first call, UpdateHistory false moves only the newest pair.
			if (UpdateHistory | firstUpdate)
			{
				if (firstUpdate)
				{
					// move all to one position
					for (int i = 0; i < Num; i += 2)
					{
						// On the first call every pair collapses onto the start point, so the
						// trail doesn't stretch back to where the mesh was built.
						Vertices[i] = NewPosition;
						Vertices[i + 1] = NewPosition;
					}
				}
				else
				{
					// move all points a slot up
					for (int i = 0; i < Num; i += 2)
					{
						// The oldest pair, at index 0, drops off.
						Vertices[i] = Vertices[i + 2];
						Vertices[i + 1] = Vertices[i + 3];
					}
				}
			}

			Vector3 orthogonal = Vector3.zero;
			if (HasLastTargetPosition)
			{
				Vector3 delta = Vector3.Normalize(NewPosition - LastTargetPosition);
				// The direction of travel rotated -90° in the XY plane; with no previous point it
				// stays zero, so both vertices coincide.
				orthogonal = new Vector3(delta.y, -delta.x, 0.0f);
			}

			Vertices[Num] = NewPosition + orthogonal * ribSize;
			// Particle keeps the ribbon object at x = y = 0, so the vertices carry world x and y.
			Vertices[Num].z = 0.0f;
			Vertices[Num + 1] = NewPosition - orthogonal * ribSize;
			Vertices[Num + 1].z = 0.0f;

			ribbonMesh.vertices = Vertices;
			// Bounds of 30 around the newest point follow the trail as it moves.
			ribbonMesh.bounds = new Bounds(NewPosition, Vector3.one * 30.0f);

			LastTargetPosition = NewPosition;
			HasLastTargetPosition = true;

			firstUpdate = false;
		}
	}

	void Start()
	{
		CreateRibbon();
	}

	// The material and mesh made at runtime belong to this ribbon alone.
	void OnDestroy()
	{
		if (meshRenderer)
		{
			Destroy(meshRenderer.sharedMaterial);
			Destroy(ribbonMesh);
		}
	}
}
