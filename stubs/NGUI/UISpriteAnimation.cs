// Stands in for NGUI (UISpriteAnimation): plays the sprites of an atlas whose names start with
// namePrefix, one after another, on the sprite of its object.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
    public int framesPerSecond = 30;
    public bool loop = true;

    string mPrefix = "";
    UISprite mSprite;
    readonly List<string> mSpriteNames = new List<string>();
    float mDelta;
    int mIndex;
    bool mActive = true;

    /// <summary>The start of the names of the frames; setting it picks the frames again.</summary>
    public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; RebuildSpriteList(); } } }

    void Start() { RebuildSpriteList(); }

    void Update()
    {
        if (!mActive || mSpriteNames.Count < 2 || framesPerSecond <= 0) return;
        mDelta += Time.deltaTime;
        float rate = 1f / framesPerSecond;
        while (rate < mDelta)
        {
            mDelta -= rate;
            if (++mIndex >= mSpriteNames.Count)
            {
                mIndex = 0;
                mActive = loop;
            }
            if (mActive) mSprite.spriteName = mSpriteNames[mIndex];
        }
    }

    void RebuildSpriteList()
    {
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        mSpriteNames.Clear();
        if (mSprite == null || mSprite.atlas == null) return;
        foreach (UISpriteData s in mSprite.atlas.spriteList)
            if (string.IsNullOrEmpty(mPrefix) || s.name.StartsWith(mPrefix)) mSpriteNames.Add(s.name);
        mSpriteNames.Sort(string.CompareOrdinal);
    }

    /// <summary>Plays from the first frame.</summary>
    public void Play()
    {
        mActive = true;
        mIndex = 0;
        mDelta = 0f;
        if (mSprite != null && mSpriteNames.Count > 0) mSprite.spriteName = mSpriteNames[0];
    }
}
