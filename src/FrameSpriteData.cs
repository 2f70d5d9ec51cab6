/*
 * Stores one frame-by-frame sprite animation as five sprite lists and maps an eight-way direction
 * plus a frame index to a sprite and a horizontal flip. Directions 5, 6 and 7 have no lists of
 * their own. GetSprite serves them from sets 3, 2 and 1, and GetFlipX returns true for them so the
 * caller mirrors the image.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameLogic
{
    public class FrameSpriteData : MonoBehaviour
    {
        //8方向总共5套切图资源  按上左上方顺时针序丨0 , 1 , 2 , 3 , 45
        [SerializeField]
        public List<Sprite> Sprites0;
        [SerializeField]
        public List<Sprite> Sprites1;
        [SerializeField]
        public List<Sprite> Sprites2;
        [SerializeField]
        public List<Sprite> Sprites3;
        [SerializeField]
        public List<Sprite> Sprites4;

        /// <summary>
        /// Takes the length of Sprites0 alone as the frame count for every direction.
        /// </summary>
        public int Count()
        {
            if (Sprites0 == null)
            {
                return 0;
            }
            return Sprites0.Count;
        }
        /// <summary>
        /// A null list or an index past the end of the chosen list yields null. A dir outside 0 to
        /// 7 logs the dir and index, then yields null. For example, dir 6 with index 2 returns
        /// Sprites2[2], which GetFlipX(6) marks as mirrored.
        /// </summary>
        public Sprite GetSprite(int index , int dir)
        {
            switch (dir)
            {
                case 0:
                    if (Sprites0 == null) return null;
                    if (index >= Sprites0.Count) return null;
                    return Sprites0[index];
                case 1:
                case 7:
                    if (Sprites1 == null) return null;
                    if (index >= Sprites1.Count) return null;
                    return Sprites1[index];
                case 2:
                case 6:
                    if (Sprites2 == null) return null;
                    if (index >= Sprites2.Count) return null;
                    return Sprites2[index];
                case 3:
                case 5:
                    if (Sprites3 == null) return null;
                    if (index >= Sprites3.Count) return null;
                    return Sprites3[index];
                case 4:
                    if (Sprites4 == null) return null;
                    if (index >= Sprites4.Count) return null;
                    return Sprites4[index];
            }
            Debug.LogFormat("2d Effect Frames.RenderFrame，dir:{0},index:{1}", dir , index);
            return null;
        }
        /// <summary>
        /// Any dir other than 0 to 4 flips, including values outside 0 to 7.
        /// </summary>
        public bool GetFlipX(int dir)
        {
            if (dir == 0 || dir == 1 || dir == 2 || dir == 3 || dir == 4)
            {
                return false;
            }
            return true;
        }
    }
}
