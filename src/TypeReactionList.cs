/*
 * Asset holding a list of reaction assets.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Lanvadex/TypeReactionList")]
public class TypeReactionList : ScriptableObject
{
	public List<TypeReaction> reactions;

}
