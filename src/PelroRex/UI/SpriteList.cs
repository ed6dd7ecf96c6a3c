/*
 * Asset holding an ordered sprite array with indexed access, Count and Last.
 */
using UnityEngine;

namespace PelroRex.UI
{
	[CreateAssetMenu( fileName = "SpriteList", menuName = "Sprites/List", order = 1 )]
	public class SpriteList : ScriptableObject
	{
		public Sprite[] Sprites;
		/// <summary>
		/// Last reads index Length - 1, so on an empty array it reads index -1 and throws.
		/// </summary>
		public Sprite Last { get { return Sprites[Sprites.Length - 1]; } }

		public Sprite this[int num]
		{
			get { return Sprites[num]; }
		}

		public Sprite GetSprite( int num )
		{
			return this[num];
		}

		public int Count { get { return Sprites.Length; } }
	}
}
