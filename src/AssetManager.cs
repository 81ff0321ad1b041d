/*
 * Builds a name-to-sprite lookup once on awake from the spriteReferences array assigned in the
 * inspector, and serves sprites by name through GetSprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetManager : SingletonBase<AssetManager>
{
		private Dictionary<string,Sprite> spritesDictionary;

		protected override void OnAwake ()
		{
				Sprite[] sprites = spriteReferences;
				spritesDictionary = new Dictionary<string,Sprite> (sprites.Length);
		
				for (int i = 0; i < sprites.Length; i++) {
						// For duplicate names the first sprite is kept, an error is logged, and
						// Debug.Break pauses the editor.
						if (!spritesDictionary.ContainsKey (sprites [i].name)) {
								spritesDictionary.Add (sprites [i].name, sprites [i]);
						} else {
								Debug.LogError ("ERROR!: dictionary already has entry for " + sprites [i].name);
								Debug.Break ();
						}
				}
		}
	
		public Sprite GetSprite (string spriteName)
		{
				// Indexing throws KeyNotFoundException for an unknown name instead of returning
				// null.
				return spritesDictionary [spriteName];
		}
		
		public Sprite[] spriteReferences;
}
