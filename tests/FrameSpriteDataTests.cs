/*
 * Checks how FrameSpriteData maps eight directions onto its lists. An empty component counts zero
 * frames, directions 5 to 7 reuse the lists of directions 3 to 1 with flipX set, and a frame or
 * direction with no list entry gives null.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace GameLogic.Tests
{
    public class FrameSpriteDataTests
    {
        [Fact]
        public void EightDirectionsShareFiveListsAndFiveToSevenAreMirrored()
        {
            FrameSpriteData frames = new GameObject("frames").AddComponent<FrameSpriteData>();
            Assert.Equal(0, frames.Count());

            Texture2D texture = new Texture2D(64, 64);
            List<Sprite>[] lists = new List<Sprite>[4];
            for (int i = 0; i < lists.Length; i++)
            {
                lists[i] = new List<Sprite> { Sprite.Create(texture, new Rect(i * 16, 0, 16, 16), new Vector2(0.5f, 0)) };
            }
            frames.Sprites0 = lists[0];
            frames.Sprites1 = lists[1];
            frames.Sprites2 = lists[2];
            frames.Sprites3 = lists[3];

            Assert.Equal(1, frames.Count());
            // The expected list for each direction. Direction 4 has none because Sprites4 is left
            // unset, and it is checked for null below.
            int[] listOfDirection = { 0, 1, 2, 3, -1, 3, 2, 1 };
            for (int dir = 0; dir < 8; dir++)
            {
                Assert.Equal(dir >= 5, frames.GetFlipX(dir));
                if (dir != 4)
                {
                    Assert.Same(lists[listOfDirection[dir]][0], frames.GetSprite(0, dir));
                }
            }
            Assert.Null(frames.GetSprite(0, 4));
            Assert.Null(frames.GetSprite(1, 0));
            // Direction 8 lies past the eight directions and gives null rather than throwing.
            Assert.Null(frames.GetSprite(0, 8));
        }
    }
}
