/*
 * Drives SpriteAnimatioin the way the Animator and game code would, then checks its MeshRenderer,
 * its MeshFilter mesh and its material cache. Each fact builds a new GameObject, and xUnit creates
 * a new instance of the class for each fact, so each fact gets fresh textures. Frames are fed by
 * setting m_Sprite and m_FlipX and calling OnDidApplyAnimationProperties, and fades are driven by
 * DOTween.Update.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Xunit;

namespace GameLogic.Tests
{
    // One class, so these run one after another: every component draws through the shared SpriteAnimationManager.
    public class SpriteAnimationTests
    {
        private readonly Texture2D mFirst = new Texture2D(256, 256);
        private readonly Texture2D mSecond = new Texture2D(128, 64);

        private static SpriteAnimatioin NewSpriteAnimation()
        {
            return new GameObject("hero").AddComponent<SpriteAnimatioin>();
        }

        /// <summary>
        /// Rounds each value to four decimals first, so a value such as 0.3199999 still matches
        /// 0.32.
        /// </summary>
        private static void AssertNear(float[] expected, IEnumerable<float> actual)
        {
            Assert.Equal(expected, actual.Select(value => (float)System.Math.Round(value, 4)));
        }

        [Fact]
        public void ASpriteIsDrawnWithItsTexturesMaterialAndItsRectOnTheQuad()
        {
            SpriteAnimatioin animation = NewSpriteAnimation();
            Sprite sprite = Sprite.Create(this.mFirst, new Rect(128, 0, 64, 32), new Vector2(0.5f, 0));
            animation.sprite = sprite;

            Material material = animation.mMeshRenderer.sharedMaterial;
            Assert.Same(this.mFirst, material.mainTexture);
            Assert.Same(material, animation.mDicMaterial[this.mFirst.GetInstanceID()].mMat);
            Assert.True(animation.mMeshRenderer.enabled);
            Mesh mesh = animation.mMeshFileter.sharedMesh;
            // The rect spans x 128 to 192 and y 0 to 32 of the 256x256 texture, so its UVs run
            // from 0.5 to 0.75 across and from 0 to 0.125 up. The corners come in the order
            // lower-left, lower-right, upper-left, upper-right.
            AssertNear(new[] { 0.5f, 0, 0.75f, 0, 0.5f, 0.125f, 0.75f, 0.125f }, mesh.uv.SelectMany(uv => new[] { uv.x, uv.y }));
            // A sprite of 64 by 32 pixels with its pivot at the bottom centre gives x from -0.32
            // to 0.32 and y from 0 to 0.32, which implies 100 pixels per unit.
            AssertNear(new[] { -0.32f, 0, 0.32f, 0, -0.32f, 0.32f, 0.32f, 0.32f }, mesh.vertices.SelectMany(v => new[] { v.x, v.y }));

            // With the material cleared by hand, setting the same sprite again leaves it null,
            // because the test expects no work when the sprite does not change.
            animation.mMeshRenderer.sharedMaterial = null;
            animation.sprite = sprite;
            Assert.Null(animation.mMeshRenderer.sharedMaterial);
        }

        [Fact]
        public void AnimatorFramesMirrorAndSwitchMaterialOnlyWithTheTexture()
        {
            SpriteAnimatioin animation = NewSpriteAnimation();
            FrameSpriteData frames = animation.gameObject.AddComponent<FrameSpriteData>();
            frames.Sprites0 = new List<Sprite> { Sprite.Create(this.mFirst, new Rect(0, 0, 64, 32), new Vector2(0.5f, 0)), Sprite.Create(this.mSecond, new Rect(0, 0, 32, 32), new Vector2(0.5f, 0)) };
            frames.Sprites3 = new List<Sprite> { Sprite.Create(this.mFirst, new Rect(64, 0, 64, 32), new Vector2(0.5f, 0)) };
            animation.sprite = frames.GetSprite(0, 0);
            Material firstMaterial = animation.mMeshRenderer.sharedMaterial;

            void Play(int frame, int dir)
            {
                animation.m_Sprite = frames.GetSprite(frame, dir);
                animation.m_FlipX = frames.GetFlipX(dir);
                animation.OnDidApplyAnimationProperties();
            }

            // Direction 5 reads Sprites3 mirrored. Its texture is the same, so the first material
            // stays, and the vertices have x negated.
            Play(0, 5);
            Assert.Same(firstMaterial, animation.mMeshRenderer.sharedMaterial);
            AssertNear(new[] { 0.32f, 0, -0.32f, 0, 0.32f, 0.32f, -0.32f, 0.32f }, animation.mMeshFileter.sharedMesh.vertices.SelectMany(v => new[] { v.x, v.y }));
            // Frame 1 of direction 0 is on the second texture, so a second material is made. Going
            // back to frame 0 reuses the first material, which leaves two in the cache.
            Play(1, 0);
            Assert.NotSame(firstMaterial, animation.mMeshRenderer.sharedMaterial);
            Assert.Same(this.mSecond, animation.mMeshRenderer.sharedMaterial.mainTexture);
            Play(0, 0);
            Assert.Same(firstMaterial, animation.mMeshRenderer.sharedMaterial);
            Assert.Equal(2, animation.mDicMaterial.Count);
        }

        [Fact]
        public void ColourAndAlphaReachTheMaterialAndFollowANewTexture()
        {
            SpriteAnimatioin animation = NewSpriteAnimation();
            animation.sprite = Sprite.Create(this.mFirst, new Rect(0, 0, 64, 32), new Vector2(0.5f, 0));
            animation.color = new Color(1, 0, 0, 1);
            Assert.Equal(new Color(1, 0, 0, 1), animation.mMeshRenderer.sharedMaterial.GetColor("_Color"));
            // Alpha replaces only the a channel and keeps r, g and b.
            animation.Alpha = 0.5f;
            Assert.Equal(new Color(1, 0, 0, 0.5f), animation.mMeshRenderer.sharedMaterial.GetColor("_Color"));

            // A frame on another texture gets its own material, yet the test expects that material
            // to carry the same colour and alpha.
            animation.m_Sprite = Sprite.Create(this.mSecond, new Rect(0, 0, 32, 32), new Vector2(0.5f, 0));
            animation.OnDidApplyAnimationProperties();
            Assert.Equal(new Color(1, 0, 0, 0.5f), animation.mMeshRenderer.sharedMaterial.GetColor("_Color"));
        }

        [Fact]
        public void DOFadeStepsAlphaToItsEndThroughTheMaterial()
        {
            SpriteAnimatioin animation = NewSpriteAnimation();
            animation.sprite = Sprite.Create(this.mFirst, new Rect(0, 0, 64, 32), new Vector2(0.5f, 0));
            // The tween takes Alpha 1 as its start at this call. After 0.5 of its 1 second, Alpha
            // is 1 + (0 - 1) * 0.5 = 0.5, and at the end it is 0; both values are exact in float.
            animation.DOFade(0, 1);

            DOTween.Update(0.5f);
            Assert.Equal(0.5f, animation.Alpha);
            Assert.Equal(0.5f, animation.mMeshRenderer.sharedMaterial.GetColor("_Color").a);
            DOTween.Update(0.5f);
            Assert.Equal(0f, animation.Alpha);
            Assert.Equal(0f, animation.mMeshRenderer.sharedMaterial.GetColor("_Color").a);
        }

        [Fact]
        public void DrawOrderIsTheMeshRenderers()
        {
            SpriteAnimatioin animation = NewSpriteAnimation();
            animation.sortingLayerName = "Characters";
            animation.sortingOrder = 5;
            Assert.Equal("Characters", animation.mMeshRenderer.sortingLayerName);
            Assert.Equal(5, animation.mMeshRenderer.sortingOrder);
            // The order is written on the renderer directly and then read back through the
            // component, so the property reads the renderer rather than a copy of its own.
            animation.mMeshRenderer.sortingOrder = 7;
            Assert.Equal(7, animation.sortingOrder);
        }

        [Fact]
        public void AComponentWithoutAMeshGetsItsOwnUnitQuad()
        {
            Mesh mesh = NewSpriteAnimation().mMeshFileter.sharedMesh;
            // A second component gets a different mesh, so changing one quad leaves the others
            // alone.
            Assert.NotSame(mesh, NewSpriteAnimation().mMeshFileter.sharedMesh);
            // Corners are numbered lower-left, lower-right, upper-left, upper-right, and the two
            // triangles 0-1-2 and 1-3-2 share the edge from corner 1 to corner 2.
            AssertNear(new[] { -0.5f, -0.5f, 0.5f, -0.5f, -0.5f, 0.5f, 0.5f, 0.5f }, mesh.vertices.SelectMany(v => new[] { v.x, v.y }));
            Assert.Equal(new[] { 0, 1, 2, 1, 3, 2 }, mesh.triangles);
            AssertNear(new[] { 0f, 0, 1, 0, 0, 1, 1, 1 }, mesh.uv.SelectMany(uv => new[] { uv.x, uv.y }));
        }

        [Fact]
        public void ReleaseAndDestroyHideTheRenderer()
        {
            SpriteAnimatioin animation = NewSpriteAnimation();
            Sprite sprite = Sprite.Create(this.mFirst, new Rect(0, 0, 64, 32), new Vector2(0.5f, 0));
            animation.sprite = sprite;
            Material material = animation.mMeshRenderer.sharedMaterial;
            animation.release();
            Assert.False(animation.mMeshRenderer.enabled);
            Assert.Null(animation.mMeshRenderer.sharedMaterial);
            Assert.Empty(animation.mDicMaterial);
            // UnityEngine.Object's == counts a destroyed object as null, so this shows that
            // release destroyed the material as well.
            Assert.True(material == null);

            // Setting a sprite after release turns the renderer back on. Destroy then runs each
            // component's OnDestroy, which the test expects to hide the renderer again.
            animation.sprite = sprite;
            Assert.True(animation.mMeshRenderer.enabled);
            Object.Destroy(animation.gameObject);
            Assert.False(animation.mMeshRenderer.enabled);
            Assert.Null(animation.mMeshRenderer.sharedMaterial);
        }
    }
}
