/*
 * Draws a Sprite as a textured quad on a MeshRenderer whose shape, texture and color follow the
 * sprite and flip fields. SpriteAnimatioin holds the per-object state and calls the shared
 * SpriteAnimationManager.mInstance whenever the sprite changes, animated properties are applied,
 * or the object is released or destroyed. The manager's PlaySpriteAnimation first picks or creates
 * a material for the sprite's texture, then rewrites the quad's UVs and vertices from the sprite
 * rect and pivot. Materials are cached per object in mDicMaterial by texture instance id, and each
 * is wrapped in a MaterialData that destroys it on Release.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace GameLogic
{
    /// <summary>
    /// The required components are fetched in Init. ExecuteInEditMode makes Awake and OnDestroy run
    /// in the editor too, so the quad also updates outside play mode.
    /// </summary>
    [RequireComponent(typeof(MeshRenderer))]
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(Animator))]
    [ExecuteInEditMode]
    public class SpriteAnimatioin : MonoBehaviour
    {
        /// <summary>
        /// Materials owned by this object, one for each texture it has shown, keyed by the
        /// texture's instance id; release destroys them.
        /// </summary>
        public Dictionary<int, MaterialData> mDicMaterial = new Dictionary<int, MaterialData>();

        public Sprite m_Sprite;
        public bool m_FlipX = false;

        /// <summary>
        /// Sprite drawn by the last redraw. HandleMaterial compares its texture with the current
        /// sprite's texture to decide whether to switch material.
        /// </summary>
        [HideInInspector]
        public Sprite mLastSprite;
        private Transform mTran;
        public MeshRenderer mMeshRenderer = null;
        public MeshFilter mMeshFileter = null;
        public Animator mAnimator = null;

        private Color _color = Color.white;
 
        public Sprite sprite
        {
            get { return this.m_Sprite; }
            // Setting the same sprite does nothing; any other value, including null, redraws at
            // once.
            set
            {
                if (this.m_Sprite == value)
                {
                    return;
                }
                this.m_Sprite = value;
                SpriteAnimationManager.mInstance.PlaySpriteAnimation(this);
            }
        }

        public Color color
        {
            get { return this._color; }
            // Writes straight to the current material. HandleMaterial re-applies color on every
            // redraw, so a color set while no material is attached still shows once a material is
            // assigned.
            set
            {
                if (this._color == value)
                {
                    return;
                }
                this._color = value;
                if (this.mMeshRenderer.sharedMaterial != null)
                {
                    this.mMeshRenderer.sharedMaterial.SetColor("_Color", this._color);
                }
            }
        }

        public float Alpha {
            get { return this._color.a; }
            // Only the alpha channel changes. The equality test is exact, so even tiny tween steps
            // reach the material.
            set
            {
                if (this._color.a == value)
                {
                    return;
                }
                this._color.a = value;
                if (this.mMeshRenderer.sharedMaterial != null)
                {
                    this.mMeshRenderer.sharedMaterial.SetColor("_Color", this._color);
                }
            }
        }
        public string sortingLayerName
        {
            get { return this.mMeshRenderer.sortingLayerName; }
            set
            {
                this.mMeshRenderer.sortingLayerName = value;
            }
        }

        public int sortingOrder
        {
            get { return this.mMeshRenderer.sortingOrder; }
            set
            {
                this.mMeshRenderer.sortingOrder = value;
            }
        }
        void Awake()
        {
            if (mDicMaterial == null)
            {
                mDicMaterial = new Dictionary<int, MaterialData>();
            }
            this.Init();
        }

        /// <summary>
        /// Caches the component references the manager reads. The filter gets a new plane mesh only
        /// if it has none, so an assigned mesh is reused and reshaped later by HandleMesh.
        /// </summary>
        public void Init()
        {
            this.mTran = this.transform;
            this.mMeshRenderer = this.GetComponent<MeshRenderer>();
            this.mMeshFileter = this.GetComponent<MeshFilter>();
            this.mAnimator = this.GetComponent<Animator>();
            if (this.mMeshFileter.sharedMesh == null)
            {
                this.mMeshFileter.sharedMesh = SpriteAnimationManager.mInstance.CreatePlaneMesh();
            }
        }

        /// <summary>
        /// When this is called after animated values are applied, it redraws so new m_Sprite or
        /// m_FlipX values reach the mesh and material.
        /// </summary>
        public void OnDidApplyAnimationProperties()
        {
            SpriteAnimationManager.mInstance.PlaySpriteAnimation(this);
        }
        /// <summary>
        /// Tweens Alpha from its current value to endValue through the getter and setter below. The
        /// returned Tweener lets the caller chain or kill the tween.
        /// </summary>
        public Tweener DOFade(float endValue, float duration)
        {
            return DOTween.To(AlphaGetter, AlphaSetter, endValue, duration);
        }

        private float AlphaGetter()
        {
            return this.Alpha;
        }

        private void AlphaSetter(float value)
        {
            this.Alpha = value;
        }
        /// <summary>
        /// Materials are destroyed and dropped from the cache, then the sprite is cleared so the
        /// redraw hides the renderer.
        /// </summary>
        public void release()
        {
            if (mDicMaterial == null)
            {
                return;
            }
            foreach (KeyValuePair<int,MaterialData> item in mDicMaterial)
            {
                item.Value.Release();
            }
            mDicMaterial.Clear();
            m_Sprite = null;
            SpriteAnimationManager.mInstance.PlaySpriteAnimation(this);
        }
        /// <summary>
        /// Takes the null-sprite redraw path. That path disables the renderer and, if the last
        /// sprite had a texture, detaches the material. The cached materials stay in mDicMaterial.
        /// </summary>
        void OnDestroy()
        {
            m_Sprite = null;
            SpriteAnimationManager.mInstance.PlaySpriteAnimation(this);
        }

    }

    public class SpriteAnimationManager
    {
        /// <summary>
        /// Single shared instance, created when the class is first used; its constructor loads the
        /// shader and builds the template material.
        /// </summary>
        public static SpriteAnimationManager mInstance = new SpriteAnimationManager();

        /// <summary>
        /// Loaded once and shared by all manager instances. mMatOri is the template cloned for each
        /// cached material.
        /// </summary>
        private static Shader shader = null;
        private Material mMatOri = null;

        private readonly Vector3 mOffset = new Vector3(0, 0, 0);

        /// <summary>
        /// Scratch buffers reused by every HandleMesh call before they are assigned to the target
        /// mesh.
        /// </summary>
        private Vector2[] mUV = new Vector2[4];
        private Vector3[] mVertices = new Vector3[4];

        public SpriteAnimationManager()
        {
            this.Init();
        }

        private void Init()
        {
            if (shader == null)
            {
                shader = Resources.Load<Shader>("Shader/2DAnimDefault");
            }
            if (shader != null)
            {
                mMatOri = new Material(shader);
            }
        }
        /// <summary>
        /// Handles the material before the geometry; both steps read m_Sprite, and the geometry
        /// step hides the renderer when it is null.
        /// </summary>
        public void PlaySpriteAnimation(SpriteAnimatioin spriteAnimation)
        {
            this.HandleMaterial(spriteAnimation);
            this.HandleMesh(spriteAnimation);
        }

        private void HandleMaterial(SpriteAnimatioin spriteAnimation)
        {
            Texture2D shareTexture = spriteAnimation.mLastSprite == null ? null : spriteAnimation.mLastSprite.texture;
            Texture2D nowTexture = spriteAnimation.m_Sprite == null ? null : spriteAnimation.m_Sprite.texture;

            // The material switches only when the texture changes, so frames cut from the same
            // atlas keep one material. For a new texture, the cached material is reused or cloned
            // from mMatOri and given the texture. For a null texture, the material is detached
            // after logging diagnostics.
            if (shareTexture != nowTexture)
            {
                if (nowTexture != null)
                {
                    MaterialData materialData = null;
                    int id = nowTexture.GetInstanceID();
                    if (!spriteAnimation.mDicMaterial.TryGetValue(id , out materialData))
                    {
                        materialData = new MaterialData(new Material(this.mMatOri));
                        spriteAnimation.mDicMaterial.Add(id, materialData);
                    }
                    materialData.mMat.mainTexture = nowTexture;
                    spriteAnimation.mMeshRenderer.sharedMaterial = materialData.mMat;
                }
                else
                {
                    //材质丢失处理
                    Material shareMaterial = spriteAnimation.mMeshRenderer.sharedMaterial;
                    if (shareMaterial == null)
                    {
                        Debug.LogFormat("{0}的材质为空--->dev", spriteAnimation.name);
                    }else if(shareMaterial.color == Color.black)
                    {
                        Debug.LogFormat("角色动作材质图片加载失败, 材质颜色-->r:{0} g:{1} b:{2} a:{3}-->dev" , shareMaterial.color.r , shareMaterial.color.g , shareMaterial.color.b , shareMaterial.color.a);
                    }

                    spriteAnimation.mMeshRenderer.sharedMaterial = null;
                }
            }
            // Recorded after the comparison so that the next call compares against this sprite.
            spriteAnimation.mLastSprite = spriteAnimation.m_Sprite;

            // Re-applies the current color on every redraw, which also colors a freshly switched
            // material.
            if (spriteAnimation.mMeshRenderer.sharedMaterial != null)
            {
                spriteAnimation.mMeshRenderer.sharedMaterial.SetColor("_Color", spriteAnimation.color);
            }
            // Diagnostics only: logs when the color is pure black, and logs again if no sprite is
            // set.
            if (spriteAnimation.color == Color.black)
            {
                Debug.LogFormat("材质颜色被修改成黑色--->dev{0}" , spriteAnimation.name);
                if (spriteAnimation.mLastSprite == null)
                {
                    Debug.LogFormat("材质maintexture被置空--->dev");
                }
            }
        }

        private void HandleMesh(SpriteAnimatioin spriteAnimation)
        {
           
            // A null sprite hides the quad and leaves the mesh untouched.
            if (spriteAnimation.m_Sprite == null)
            {
                if (spriteAnimation.mMeshRenderer != null)
                {
                    spriteAnimation.mMeshRenderer.enabled = false;
                }
                return;
            }
            else
            {
                if (spriteAnimation.mMeshRenderer != null)
                {
                    if (!spriteAnimation.mMeshRenderer.enabled)
                    {
                        spriteAnimation.mMeshRenderer.enabled = true;
                    }
                }
            }
            Texture2D texture = spriteAnimation.m_Sprite.texture;
            Rect rect = spriteAnimation.m_Sprite.rect;
            bool flipx = spriteAnimation.m_FlipX;

            Vector2 textureSize = new Vector2(texture.width, texture.height);
            // Converts the sprite rect to UV bounds as (left, right, bottom, top). For a 64x128
            // rect at (32, 0) in a 256x256 texture, this gives (0.125, 0.375, 0, 0.5).
            Vector4 outer = new Vector4(rect.x / textureSize.x, (rect.x + rect.width) / textureSize.x, rect.y / textureSize.y, (rect.y + rect.height) / textureSize.y);

            mUV[0] = new Vector2(outer.x, outer.z);  //l d
            mUV[1] = new Vector2(outer.y, outer.z);  //r d
            mUV[2] = new Vector2(outer.x, outer.w);  //l u
            mUV[3] = new Vector2(outer.y, outer.w);  //r u

            // Pixels become local units at 100 per unit, and the pivot, measured in pixels from
            // the rect's bottom-left, becomes the origin. With the rect above and a pivot of (32,
            // 0), x spans -0.32 to 0.32 and y spans 0 to 1.28.
            float width = rect.width * 0.01f;
            float height = rect.height * 0.01f;
            Vector2 pivot = spriteAnimation.m_Sprite.pivot * 0.01f;

            mVertices[0] = new Vector3(-pivot.x, -pivot.y, 0);  //l d
            mVertices[1] = new Vector3(width - pivot.x, -pivot.y, 0);  //r d
            mVertices[2] = new Vector3(-pivot.x, height - pivot.y, 0);  //l u
            mVertices[3] = new Vector3(width - pivot.x, height - pivot.y, 0); //r u

            // Negating x mirrors the quad about the pivot while the UVs stay the same, so the
            // image is drawn reversed.
            if (flipx)
            {
                for (int i = mVertices.Length - 1; i >= 0; i--)
                {
                    mVertices[i].x *= -1;
                }
            }

            // The vertex order matches the plane from CreatePlaneMesh, so its triangles stay
            // valid. Bounds are recalculated because the quad's size changes with every sprite.
            Mesh mesh = spriteAnimation.mMeshFileter.sharedMesh;
            mesh.uv = mUV;
            mesh.vertices = mVertices;
            mesh.RecalculateBounds();
        }
        public void ReleaseMemory()
        {
        }

        /// <summary>
        /// Unit quad centred on the origin, with two triangles and full-texture UVs; HandleMesh
        /// later overwrites its vertices and UVs for each sprite.
        /// </summary>
        public Mesh CreatePlaneMesh()
        {
            Mesh sharedMesh = new Mesh();

            //vertices
            sharedMesh.vertices = new Vector3[]
            {
                new Vector3(-0.5f, -0.5f, 0),   //l d
                new Vector3(0.5f, -0.5f, 0),     //r d
                new Vector3(-0.5f, 0.5f, 0),     //l u
                new Vector3(0.5f, 0.5f, 0),     //r u
            };
            //triangles
            sharedMesh.triangles = new int[]
            {
                0,1,2,
                1,3,2
            };
            //uv
            sharedMesh.uv = new Vector2[]
            {
                new Vector2(0, 0),
                new Vector2(1, 0),
                new Vector2(0, 1),
                new Vector2(1, 1),
            };

            return sharedMesh;
        }
    }

    public class MaterialData
    {
        public Material mMat;

        public MaterialData(Material mat)
        {
            this.mMat = mat;
        }

        public void UnLoad()
        {
        }

        public void Load()
        {
        }

        /// <summary>
        /// Destroys the wrapped material; the return value is always true.
        /// </summary>
        public bool Release()
        {
            Object.Destroy(this.mMat);
            return true;
        }
    }
}
