/*
 * A sprite animation whose Update advances at most one frame per call, once the accumulated real
 * time exceeds 1/FPS. The accumulator then resets to zero, so a long frame never skips sprites.
 */
using UnityEngine;

namespace Samurai 
{
    public class cUISpriteAnimationNonSkip : UISpriteAnimation {

        protected override void Update() {
            if (mActive && mSpriteNames.Count > 1 && Application.isPlaying && mFPS > 0) {
                mDelta += RealTime.deltaTime;
                float rate = 1f / mFPS;
                if (rate < mDelta) {
                    // Resetting to zero instead of subtracting the rate discards the excess time.
                    mDelta = 0f;
                    if (++mIndex >= mSpriteNames.Count) {
                        mIndex = 0;
                        // A non-looping animation stops at this point, and the assignment below is
                        // skipped, so the last sprite stays on screen.
                        mActive = mLoop;
                    }

                    if (mActive) {
                        mSprite.spriteName = mSpriteNames[mIndex];
                        if (mSnap) mSprite.MakePixelPerfect();
                    }
                }
            }
        }
    }
}
