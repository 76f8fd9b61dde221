/*
 * Asset data for one particle kind: its name, symbol and colours.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanvadex/TypeParticle")]
public class TypeParticle : ScriptableObject
{
	public string visibleName;
	public string symbol;
	public Color baseColor;
	public Color ribbonColor;
}
