/*
 * Asset describing a reaction as lists of input and output particle kinds, each with a speed.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Lanvadex/TypeReaction")]
public class TypeReaction : ScriptableObject
{
	public string visibleName;

	[System.Serializable]
	public struct TypeReactant
	{
		public TypeParticle part;
		public float speed;
	}

	public List<TypeReactant> inputs;
	public List<TypeReactant> outputs;

}
