/*
 * Loads a texture by name from an asset bundle and assigns it as the main texture of this object's
 * shared material, picking a higher-resolution variant for wider screens. Start loads at once, or
 * after loadDelay seconds via a coroutine. Update reloads whenever the cached texture is null.
 * OnDestroy or CleanUpTexture clears it again.
 */
using System.Collections;
using UnityEngine;
 

public class HDTextureSwapper : MonoBehaviour
{
public string textureName;
public bool cleanupOnDestroy = true;
public bool iPod4Only;
public float loadDelay;
private Texture2D textureResource;
private float ticker;

        private void Start()
        {
            if (this.loadDelay <= 0f)
            {
                this.LoadTexture();
            }
            else
            {
                base.StartCoroutine(this.LoadTextureDelayed(this.loadDelay));
            }
        }

        private void Update()
        {
            if (this.textureResource == null)
            {
                this.LoadTexture();
            }
        }

        private IEnumerator LoadTextureDelayed(float delay)
        {
            yield return new WaitForSeconds(delay);
            this.LoadTexture();
        }

        private void LoadTexture()
        {
            // 0x400 is 1024. Screens up to 1024 pixels wide get the plain name unless iPod4Only is
            // set; wider screens, or iPod4Only set to true, get the name with "@2x" appended.
            if ((Screen.width <= 0x400) && !this.iPod4Only)
            {
                Debug.Log("Loading resource: " + this.textureName);
                this.textureResource = this.GetTexture(this.textureName);
                // Setting the texture on sharedMaterial changes every renderer that uses this
                // material, not just this one.
                base.gameObject.renderer.sharedMaterial.SetTexture("_MainTex", this.textureResource);
            }
            else
            {
                Debug.Log("Loading resource: " + this.textureName + "@2x");
                this.textureResource = this.GetTexture(this.textureName + "@2x");
                base.gameObject.renderer.sharedMaterial.SetTexture("_MainTex", this.textureResource);
            }
        }

        private Texture2D GetTexture(string textureName)
        {
            return (Texture2D) jalvibexAssetBundleResources.Load(textureName, typeof(Texture));
        }

        private void OnDestroy()
        {
            if (this.cleanupOnDestroy)
            {
                this.CleanUpTexture();
            }
        }

        public void CleanUpTexture()
        {
            base.gameObject.renderer.sharedMaterial.SetTexture("_MainTex", null);
            this.textureResource = null;
        }
}
