// Plays Unity's part for GameLogic: creates the objects, adds the components, writes each frame as the
// Animator would and steps DOTween's time, printing what each step computed.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace GameLogic
{
    public static class Program
    {
        /// <summary>
        /// Builds the frame data and the atlas first, then draws every frame of every direction,
        /// then sets colour and sorting, runs a fade, and ends with release and Destroy. The colour
        /// and fade steps print the material that the drawing left on the renderer.
        /// </summary>
        public static void Main()
        {
            // Blank placeholders for the art: two textures of different sizes.
            Texture2D body = new Texture2D(256, 256);
            Texture2D weapon = new Texture2D(128, 64);
            // Four rows of the body texture fill Sprites0 to Sprites3 and one row of the weapon
            // fills Sprites4, so moving between lists can change the texture, and with it the
            // material.
            FrameSpriteData frames = new GameObject("frames").AddComponent<FrameSpriteData>();
            frames.Sprites0 = CutFrames(body, 0);
            frames.Sprites1 = CutFrames(body, 1);
            frames.Sprites2 = CutFrames(body, 2);
            frames.Sprites3 = CutFrames(body, 3);
            frames.Sprites4 = CutFrames(weapon, 0);

            AnimDataCollection atlas = new GameObject("atlas").AddComponent<AnimDataCollection>();
            atlas.InitData("hero_atlas", new AnimatorOverrideController(), new List<Texture2D> { body, weapon }, new[] { new AnimationClip { name = "idle", length = 1f }, new AnimationClip { name = "run", length = 0.6f } });
            // Jump is not among the clips, so GetAnimLength gives -1 and IsExistAnim gives false
            // for it, as AnimDataCollectionTests checks.
            Console.WriteLine("atlas {0}: run lasts {1}s, jump {2}; run exists: {3}, jump exists: {4}", atlas.AltasName, atlas.GetAnimLength("run"), atlas.GetAnimLength("jump"), atlas.IsExistAnim("run"), atlas.IsExistAnim("jump"));

            GameObject hero = new GameObject("hero");
            SpriteAnimatioin animation = hero.AddComponent<SpriteAnimatioin>();
            animation.sprite = frames.GetSprite(0, 0);
            for (int dir = 0; dir < 8; dir++)
            {
                for (int frame = 0; frame < frames.Count(); frame++)
                {
                    // What the Animator writes for each keyframe.
                    animation.m_Sprite = frames.GetSprite(frame, dir);
                    animation.m_FlipX = frames.GetFlipX(dir);
                    // Unity calls this after the Animator writes its properties. There is no
                    // Animator here, so it is called by hand after setting m_Sprite and m_FlipX.
                    animation.OnDidApplyAnimationProperties();
                    Texture2D texture = animation.mMeshRenderer.sharedMaterial.mainTexture;
                    // The vertices show the frame's size in world units, and for mirrored
                    // directions their x values are negated.
                    string vertices = string.Join(" ", animation.mMeshFileter.sharedMesh.vertices.Select(v => string.Format("({0:0.##}, {1:0.##})", v.x, v.y)));
                    Console.WriteLine("dir {0} frame {1}: texture {2}x{3}, flipX {4}, vertices {5}", dir, frame, texture.width, texture.height, animation.m_FlipX, vertices);
                }
            }
            // The cache is keyed by texture instance ID, so this counts the distinct textures
            // drawn, not the frames.
            Console.WriteLine("materials cached: {0}", animation.mDicMaterial.Count);

            animation.color = new Color(1, 0.8f, 0.8f, 1);
            animation.sortingLayerName = "Characters";
            animation.sortingOrder = 5;
            Console.WriteLine("colour {0} on the material, sorting layer {1}, order {2}", animation.mMeshRenderer.sharedMaterial.GetColor("_Color"), animation.sortingLayerName, animation.sortingOrder);

            animation.DOFade(0, 1);
            // DOFade read Alpha as 1 when it was called and moves it linearly, so the four steps
            // print 0.75, 0.5, 0.25 and 0. At the fourth step the tween ends and is dropped.
            for (int step = 1; step <= 4; step++)
            {
                DOTween.Update(0.25f);
                Console.WriteLine("fade at {0}s: Alpha {1}, material colour {2}", step * 0.25f, animation.Alpha, animation.mMeshRenderer.sharedMaterial.GetColor("_Color"));
            }

            animation.release();
            Console.WriteLine("after release: renderer enabled {0}, has material {1}, materials cached {2}", animation.mMeshRenderer.enabled, animation.mMeshRenderer.sharedMaterial != null, animation.mDicMaterial.Count);
            // A sprite set after release turns the renderer on again, so it is the Destroy below
            // that hides it.
            animation.sprite = frames.GetSprite(0, 0);
            UnityEngine.Object.Destroy(hero);
            Console.WriteLine("after Destroy: renderer enabled {0}, has material {1}", animation.mMeshRenderer.enabled, animation.mMeshRenderer.sharedMaterial != null);
        }

        /// <summary>Two 64x64 frames from one row of a texture, pivot at the bottom centre.</summary>
        private static List<Sprite> CutFrames(Texture2D texture, int row)
        {
            List<Sprite> sprites = new List<Sprite>();
            for (int frame = 0; frame < 2; frame++)
            {
                // Row 1, frame 1 gives Rect(64, 64, 64, 64), and the pivot (0.5, 0) becomes (32,
                // 0) in pixels, the bottom centre.
                sprites.Add(Sprite.Create(texture, new Rect(frame * 64, row * 64, 64, 64), new Vector2(0.5f, 0)));
            }
            return sprites;
        }
    }
}
