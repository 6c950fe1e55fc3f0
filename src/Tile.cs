/*
 * A field cell built from child objects named foreground, background and overlay. Initialize
 * stores indices, strength and collectable type, loads sprites and normal maps from Resources and
 * then places the tile. A -1 foreground index yields an already destroyed tile showing only its
 * background. Each Damage call lowers strength and tints the tile red; once strength drops below
 * zero, it removes the foreground and overlay and plays a sound.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using System.IO;

public class Tile : MonoBehaviour {

		private const float TEXTURE_SIZE = 128;
		
		public const float SIZE = 1;							// Decimal 1 todas las líneas
		public const float SIZE_DIV_2 = .5f;				// Si decimal 1 es 0.5
		public const float SIZE_MUL_2 = 2;					// Si decimal 1 es 2
		public static int INFINITE_STRENGTH = 1000;

		private static Color DAMAGE_COLOR = Color.red;

		/// <summary>
		/// A full 128x128 rect at 128 pixels per unit makes each sprite one world unit, matching
		/// SIZE.
		/// </summary>
		private Rect SPRITE_RECT = new Rect(0, 0, TEXTURE_SIZE, TEXTURE_SIZE);
		private Vector2 SPRITE_PIVOT = new Vector2(.5f, .5f);
		
		private int foregroundTextureIndex, backgroundTextureIndex;

		private Transform foreground, background;
		private GameObject overlayGO;

		private SpriteRenderer foregroundSpriteRenderer, backgroundSpriteRenderer;

		public int strength;
		public COLLECTABLE_TYPE collectableType;
		private bool showVein;
		public bool destroyed;

		public void Initialize (int foregroundTextureIndex, int backgroundTextureIndex, int strength, Vector2 position, 
		                        COLLECTABLE_TYPE collectableType = COLLECTABLE_TYPE.NONE, bool showVein = false) {
				
				this.foregroundTextureIndex = foregroundTextureIndex;
				this.backgroundTextureIndex = backgroundTextureIndex;
				
				this.strength = strength;
		
				this.collectableType = collectableType;
				this.showVein = showVein;
				
				// The children must be found before InitializeTextures reads them; the position is
				// set last.
				foreground = this.transform.FindChild("foreground");
				background = this.transform.FindChild("background");
				overlayGO = this.transform.FindChild("overlay").gameObject;
				
				InitializeTextures();
				
				this.transform.position = position;
		}

		private void InitializeTextures() {
			
			foregroundSpriteRenderer = foreground.GetComponent<SpriteRenderer>();
			backgroundSpriteRenderer = background.GetComponent<SpriteRenderer>();
			
			if(foregroundTextureIndex != -1) {
				
				foregroundSpriteRenderer.sprite = Sprite.Create(Resources.Load("Textures/texture" + foregroundTextureIndex) as Texture2D ,SPRITE_RECT, SPRITE_PIVOT, TEXTURE_SIZE);
				foregroundSpriteRenderer.material.SetTexture("_BumpMap", Resources.Load("Textures/texture" + foregroundTextureIndex + "Normal") as Texture2D);

				// The background stays hidden behind a foreground until Damage reveals it.
				backgroundSpriteRenderer.enabled = false;

			}else {
				
				destroyed = true;
				
				backgroundSpriteRenderer.enabled = true;

				Destroy(foreground.gameObject);
			}
	
			
			if(backgroundTextureIndex != -1) {
			
				// The background is loaded even while hidden, so the sprite is ready when Damage
				// reveals it.
				backgroundSpriteRenderer.sprite = Sprite.Create(Resources.Load("Textures/texture" + backgroundTextureIndex) as Texture2D ,SPRITE_RECT, SPRITE_PIVOT, TEXTURE_SIZE);
				backgroundSpriteRenderer.material.SetTexture("_BumpMap", Resources.Load("Textures/texture" + backgroundTextureIndex + "Normal") as Texture2D);

			}
				
			if(!showVein) {
				// Nulling the overlay after destroying it lets Damage choose between tinting the
				// overlay and tinting the foreground.
				Destroy(overlayGO);
				overlayGO = null;
			}
		}

		public void InvertY () {
			transform.localScale = new Vector3(transform.localScale.x, -transform.localScale.y, transform.localScale.z);
		}
		
		public void Step (float deltaProgress) {
			transform.Translate(0, deltaProgress, 0);
		}
		
		public void Damage () {

			// Strength 0 breaks on the first hit, strength 1 on the second.
			strength --;		
			
			if(strength<0) {
				
				destroyed = true;

				backgroundSpriteRenderer.enabled = true;
				
				Destroy(foreground.gameObject);
				if(overlayGO!=null) Destroy(overlayGO);

				MasterAudio.PlaySound("explosionSfx");

			}else {
				
				if(overlayGO!=null) {

					SpriteRenderer overlaySpriteRenderer = overlayGO.GetComponent<SpriteRenderer>();
					Color tempColor = DAMAGE_COLOR;
					// Keeps the overlay's alpha and changes only its RGB to red.
					tempColor.a = overlaySpriteRenderer.material.GetColor("_Color").a;
					overlaySpriteRenderer.material.SetColor("_Color", tempColor);

				}else {
					
					foregroundSpriteRenderer.material.SetColor("_Color", DAMAGE_COLOR);

				}
			}
		}
		
}
