/*
 * Plays a frame-by-frame sprite animation on whichever SpriteRenderer or UI Image sits on the same
 * object. Play, PlayReverse, Pause, Resume, Stop and Rewind only set the playing flag, the
 * direction and the current index. Update does the stepping once more than _secondPerFrame seconds
 * have built up, wraps or stops at either end, and draws the frame through SetSprite. A forward
 * run that passes the last frame without Loop ends playback, resets to index 0 and fires the
 * stored callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UIAnimation : MonoBehaviour
    {
        public Image _image;
        public SpriteRenderer _spriteRenderer;


        public delegate void AnimationCallback();

        /// <summary>
        /// Index into SpriteFrames of the frame drawn last; Update moves it by one per step and
        /// brings it back inside 0..FrameCount-1 before SetSprite reads it.
        /// </summary>
        private int mCurFrame;
        /// <summary>
        /// Seconds built up since the last frame step; it is reset to 0 on each step, so time past
        /// the threshold is dropped rather than carried over.
        /// </summary>
        private float mDelta;

        public List<Sprite> SpriteFrames;
        public bool IsPlaying;
        public float FPS = 5;
        public bool AutoPlay;//是否进入场景自动开始播放
        public bool Loop;    //是否循环播放
        public bool Foward = true;//是否是向前
        public bool _destoryOnFinished;
        public AnimationCallback _callback;
        /// <summary>
        /// Seconds between frame steps that Update compares mDelta against; with 0.2 the frame
        /// advances roughly five times a second, and with 0 it advances on every frame that has a
        /// nonzero deltaTime.
        /// </summary>
        public float _secondPerFrame;
        public int FrameCount
        {
            get
            {
                return SpriteFrames.Count;
            }
        }

        /// <summary>
        /// Both components are looked up and either may be missing; SetSprite writes only to the
        /// ones found.
        /// </summary>
        void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _image = GetComponent<Image>();
        }

    	// Use this for initialization
    	void Start () 
        {
            if (AutoPlay)
            {
                Play();
            }
    	}

        private void SetSprite(int idx)
        {
            if(_spriteRenderer != null)
            {
                _spriteRenderer.sprite = SpriteFrames[idx];
            }
            if (_image != null)
            {
                _image.sprite = SpriteFrames[idx];
            }
        }

        public void Play()
        {
            IsPlaying = true;
            // Restarts forward from index 0 without drawing; the sprite changes on Update's next
            // step.
            Foward = true;
            mCurFrame = 0;
        }

        public void Play(AnimationCallback callback)
        {
            Play();
            _callback = callback;
        }

        public void PlayReverse()
        {
            IsPlaying = true;
            // Keeps the current index, so reverse playback runs backward from wherever the
            // animation is now.
            Foward = false;
        }

    	// Update is called once per frame
    	void Update () 
        {
            if(!IsPlaying || FrameCount == 0)
            {
                return;
            }
            mDelta += Time.deltaTime;
            // Strict comparison: a step happens only once the built-up time exceeds the threshold.
            if (mDelta > _secondPerFrame)
            {
                mDelta = 0;
                if(Foward)
                {
                    mCurFrame++;
                }
                else
                {
                    mCurFrame--;
                }
                
                // Forward overrun. Example with 4 frames: a step from index 3 gives 4, which wraps
                // to 0 with Loop or stops playback and resets to 0 without it.
                if(mCurFrame >= FrameCount)
                {
                    if (_destoryOnFinished)
                    {
                        DestroyImmediate(gameObject);
                    }
                    if (Loop)
                    {
                        mCurFrame = 0;
                    }
                    else
                    {
                        IsPlaying = false;
                        mCurFrame = 0;

                        // The callback fires only on a non-looping forward finish; SetSprite is
                        // skipped on this path, so the previous frame stays on screen.
                        if (_callback != null)
                        {
                            _callback();
                        }
                        return;
                    }
                }
                else if(mCurFrame < 0)
                {
                    // Backward underrun: with Loop it wraps to the last frame; otherwise playback
                    // stops without drawing and without the callback.
                    if (Loop)
                    {
                        mCurFrame = FrameCount - 1;
                    }
                    else
                    {
                        IsPlaying = false;
                        return;
                    }
                }
                SetSprite(mCurFrame);
            }
    	}

        public void Pause()
        {
            IsPlaying = false;
        }

        public void Resume()
        {
            if (!IsPlaying)
            {
                IsPlaying = true;
            }
        }

        public void Stop()
        {
            mCurFrame = 0;
            // Stop draws frame 0 at once, unlike Play, which waits for Update.
            SetSprite(mCurFrame);
            IsPlaying = false;
        }

        public void Rewind()
        {
            mCurFrame = 0;
            SetSprite(mCurFrame);
            Play();
        }
    }
}
