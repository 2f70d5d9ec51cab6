/*
 * Checks AnimDataCollection after InitData: the atlas name goes onto the GameObject, the
 * controller is kept as given, and clips are looked up by name, with -1 for the length and false
 * for existence when the name is missing. Both tests call InitData again on the same component and
 * expect the lookups to follow the latest clip list.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace GameLogic.Tests
{
    public class AnimDataCollectionTests
    {
        [Fact]
        public void InitDataNamesTheAtlasAndDisposeLetsLookupsSeeANewClipList()
        {
            AnimDataCollection atlas = new GameObject("atlas").AddComponent<AnimDataCollection>();
            AnimatorOverrideController controller = new AnimatorOverrideController();
            List<Texture2D> textures = new List<Texture2D> { new Texture2D(256, 256) };
            atlas.InitData("hero", controller, textures, new[] { new AnimationClip { name = "idle", length = 1f }, new AnimationClip { name = "run", length = 0.5f } });

            Assert.Equal("hero", atlas.gameObject.name);
            Assert.Equal("hero", atlas.AltasName);
            Assert.Same(controller, atlas.AnimCtr);
            Assert.Equal(0.5f, atlas.GetAnimLength("run"));
            Assert.Equal(-1f, atlas.GetAnimLength("jump"));
            Assert.True(atlas.IsExistAnim("idle"));
            Assert.False(atlas.IsExistAnim("jump"));

            atlas.InitData("hero", controller, textures, new[] { new AnimationClip { name = "walk", length = 2f } });
            // Dispose comes after the second InitData, and the assertions below expect the new
            // clips to stay readable.
            atlas.Dispose();
            Assert.True(atlas.IsExistAnim("walk"));
            Assert.False(atlas.IsExistAnim("idle"));
            Assert.Equal(2f, atlas.GetAnimLength("walk"));
        }

        [Fact]
        public void GetAnimLengthSeesTheClipListOfASecondInitData()
        {
            AnimDataCollection atlas = new GameObject("atlas").AddComponent<AnimDataCollection>();
            atlas.InitData("hero", null, new List<Texture2D>(), new[] { new AnimationClip { name = "run", length = 0.5f } });
            Assert.Equal(0.5f, atlas.GetAnimLength("run"));

            atlas.InitData("hero", null, new List<Texture2D>(), new[] { new AnimationClip { name = "walk", length = 1f }, new AnimationClip { name = "walk", length = 2f } });
            // Two clips share the name walk, with lengths 1 and 2. The expected 2 means the later
            // clip in the array wins.
            Assert.Equal(2f, atlas.GetAnimLength("walk"));
            Assert.Equal(-1f, atlas.GetAnimLength("run"));
        }
    }
}
