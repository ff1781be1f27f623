/*
 * Shows a debug line with the current stage, frames per second and game version, and is removed
 * entirely in release builds. Update counts frames and refreshes the text every half second. The
 * static instance lets Hide show or hide the text at once, or after a delay through the DoHide
 * coroutine. When mActive is false, Update and Hide both do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FPSCounter : MonoBehaviour
{
    public static FPSCounter mInstance;
    public static bool mActive = true;


    private int m_FpsAccumulator;
    private float m_FpsNextPeriod;
    private int m_CurrentFps;
    private Text m_Text;
    private const float fpsMeasurePeriod = 0.5f;
    private const string display = "{0} {1} FPS";

    private void Awake()
    {
        // In release builds the object is destroyed, so mInstance stays null and Hide returns
        // early.
        if (MainUI.mIsReleaseVersion)
        {
            Destroy(gameObject);
        }
        else
        {
            mInstance = this;
        }
    }

    private void OnDestroy()
    {
        mInstance = null;
    }

    private void Start()
    {
        m_FpsNextPeriod = Time.realtimeSinceStartup + fpsMeasurePeriod;
        m_Text = GetComponent<Text>();
        if (!mActive)
        {
            m_Text.enabled = false;
        }

    }


    private void Update()
    {
        if (!mActive)
        {
            return;
        }

        // measure average frames per second
        m_FpsAccumulator++;
        if (Time.realtimeSinceStartup > m_FpsNextPeriod)
        {
            // The frames in one 0.5 s window are scaled to a full second, so 28 frames give 56
            // FPS.
            m_CurrentFps = (int) (m_FpsAccumulator/fpsMeasurePeriod);
            m_FpsAccumulator = 0;
            // Advancing from the previous deadline rather than from the current time keeps the
            // windows back to back.
            m_FpsNextPeriod += fpsMeasurePeriod;

            string lStageName = MainUI.mLastStageName;
            if (lStageName != null)
            {
                string lDispNameStage, lHint;
                int lDifficulty;
                lDispNameStage = lHint = String.Empty;
                lDifficulty = 0;

                if (StageBank.GetStageInfo(lStageName, ref lDispNameStage, ref lHint, ref lDifficulty))
                {
                    // A known stage shows as its key followed by its display name in braces.
                    lStageName = lStageName + "{" + lDispNameStage + "}";
                }
            }

            // The line reads as the stage text, the FPS value, then " V " and the game version.
            m_Text.text = string.Format(display, lStageName, m_CurrentFps) + " V " + MainUI.mGameVersion;
        }
    }

    public static void Hide(bool aHide, float aSec)
    {
        if (!mActive || mInstance == null)
        {
            return;
        }

        if (aHide)
        {
            if (aSec <= 0)
            {
                mInstance.m_Text.enabled = false;
            }
            else
            {
                // With a delay, a hide request first makes the text visible, then DoHide turns it
                // off after aSec seconds.
                mInstance.m_Text.enabled = true;
                mInstance.StartCoroutine(mInstance.DoHide(true, aSec));
            }
        }
        else
        {
            if (aSec <= 0)
            {
                mInstance.m_Text.enabled = true;
            }
            else
            {
                mInstance.StartCoroutine(mInstance.DoHide(false, aSec));
            }
        }
    }

    private System.Collections.IEnumerator DoHide(bool aHide, float aSec)
    {
        yield return new WaitForSeconds(aSec);

        if (aHide)
        {
            mInstance.m_Text.enabled = false;
        }
        else
        {
            mInstance.m_Text.enabled = true;
        }
    }
}
