/*
 * Holds one animation set for a GameObject: an atlas name, an AnimatorOverrideController, textures
 * and animation clips, either serialized on the object or filled in by InitData. GetAnimLength and
 * IsExistAnim answer queries by clip name from dictionaries built over the clip list. Dispose
 * drops both dictionaries, so they are rebuilt on the next query.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameLogic
{
    public class AnimDataCollection : MonoBehaviour
    {
        [SerializeField]
        private string mAltasName;
        private Dictionary<string, float> animLengthMap;
        private Dictionary<string, bool> animNameDic;

        [SerializeField]
        private List<Texture2D> mTextureList;
        [SerializeField]
        private List<AnimationClip> mAnimationClipList;
        [SerializeField]
        private AnimatorOverrideController mAnimatorController;
    
        public string AltasName
        {
            get
            {
                return mAltasName;
            }
        }

        public AnimatorOverrideController AnimCtr
        {
            get { return mAnimatorController; }
        }

        private void Awake()
        {
        }
    
        /// <summary>
        /// Gives the GameObject and the atlas the same name. The texture list is kept as the
        /// caller's reference, but the clips are copied into a fresh list. The name cache used by
        /// IsExistAnim is not reset here, so a cache built before this call keeps answering for the
        /// earlier clips until Dispose.
        /// </summary>
        public void InitData(string name , AnimatorOverrideController animCtr , List<Texture2D> texture2Ds , AnimationClip[] animationClipList)
        {
            this.gameObject.name = name;
            this.mAltasName = name;
            this.mAnimatorController = animCtr;
            this.mTextureList = texture2Ds;
            this.mAnimationClipList = new List<AnimationClip>();
            this.mAnimationClipList.AddRange(animationClipList);
           
        }

        /// <summary>
        /// The length map is rebuilt from the clip list on every call, so it always matches the
        /// current clips. Null clips are skipped, and when two clips share a name the later clip's
        /// length wins. For example, a list holding only a 1.5-second clip named run gives 1.5 for
        /// run and -1 for idle.
        /// </summary>
        public float GetAnimLength(string name)
        {
            if (animLengthMap == null)
            {
                animLengthMap = new Dictionary<string, float>();
            }
            animLengthMap.Clear();
            if (mAnimationClipList!=null)
            {
                for (int i = 0; i < mAnimationClipList.Count; i++)
                {
                    AnimationClip clip = mAnimationClipList[i];
                    if (clip != null)
                    {
                        animLengthMap[clip.name] = clip.length;
                    }
                }
            }
            if (animLengthMap.ContainsKey(name))
            {
                return animLengthMap[name];
            }
            return -1;
        }
        /// <summary>
        /// Builds the name set only on the first call and keeps the first of any duplicate names;
        /// later calls only look it up.
        /// </summary>
        public bool IsExistAnim(string name)
        {
            if (animNameDic == null)
            {
                animNameDic = new Dictionary<string, bool>();
                for (int i = 0; i < mAnimationClipList.Count; i++)
                {
                    AnimationClip clip = mAnimationClipList[i];
                    if (clip != null)
                    {
                        if (!animNameDic.ContainsKey(clip.name))
                        {
                            animNameDic.Add(clip.name, true);
                        }
                    }
                }
            }
            return animNameDic.ContainsKey(name);
        }
        public void Dispose()
        {
            if (animLengthMap != null)
            {
                animLengthMap.Clear();
                animLengthMap = null;
            }
            if (animNameDic != null)
            {
                animNameDic.Clear();
                animNameDic = null;
            }
        }
    }
}
