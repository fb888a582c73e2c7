/*
 * Shows one score line on the results screen and animates its value from zero to a target.
 * ShowCountUp resets the value, colours it red for a negative target, plays the attached audio if
 * sound effects are on, and starts CountTo. CountTo lerps m_value over m_countSpeed seconds.
 * Update writes the current value to the text each frame and raises m_onCountUpDone once it equals
 * the target.
 */
using System.Collections;

using UnityEngine;

public class ScoreTextEntry : MonoBehaviour
{
    public delegate void OnCountUpDone();

    public Enums.ScoreType m_scoreType;
    public bool m_isNegativeScore;

    public LocalisedText m_text;
    public LocalisedText m_textValue;

    /// <summary>
    /// Set by ShowCountUp and cleared by Update when the value reaches m_maxValue, after which
    /// Update stops rewriting the text.
    /// </summary>
    private bool m_countUp;
    public float m_countSpeed;
    private int m_value;
    private int m_maxValue;
    private AudioSource m_audioSource;

    public event OnCountUpDone m_onCountUpDone;

    public void SetAllTextVisible(bool visible)
    {
        SetTextVisible(visible);

        if (m_textValue != null)
        {
            m_textValue.gameObject.SetActive(visible);
        }
    }

    public void SetTextVisible(bool visible)
    {
        if (m_text == null)
        {
            return;
        }

        m_text.gameObject.SetActive(visible);
    }

    public void ShowCountUp(int maxValue, float speed)
    {
        if (m_textValue == null)
        {
            return;
        }

        if (m_audioSource != null && UtilsAudio.EnabledSoundFX)
        {
            m_audioSource.Play();
        }

        // The colour follows the sign of the target. For example, a target of -2000 shows in red
        // while it counts down from 0.
        SetTextColour(maxValue < 0);

        m_countUp = true;
        // Always restarts from zero, and CountTo reads this as its start value.
        m_value = 0;
        m_maxValue = maxValue;
        m_countSpeed = speed;

        StartCoroutine(CountTo(maxValue));
    }

    private void Awake()
    {
        m_audioSource = GetComponent<AudioSource>();

        if (m_text == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Text", name);
        }

        if (m_textValue == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Text value", name);
        }
        else
        {
            // m_maxValue is still 0 at this point, so the value text starts white.
            SetTextColour(m_maxValue < 0);
        }
    }

    private void SetTextColour(bool isNegative)
    {
        m_textValue.SetColour(isNegative ? Color.red : Color.white);
    }

    private void Update()
    {
        if (!m_countUp)
        {
            return;
        }

        m_textValue.FormatText(m_value.ToString());

        // The final value is matched only after CountTo assigns the exact target. Until then the
        // truncated lerp values are shown.
        if (m_value == m_maxValue)
        {
            m_countUp = false;
            if (m_onCountUpDone != null)
            {
                m_onCountUpDone();
            }
        }
    }

    private IEnumerator CountTo(int target)
    {
        int start = m_value;

        float timer = 0.0f;
        // A duration of zero or less skips the loop, and the value jumps straight to the target.
        while (timer < m_countSpeed)
        {
            // Example: a duration of 1 second and a target of 500 give 250 at 0.5 seconds. The int
            // cast truncates toward zero.
            float progress = timer / m_countSpeed;

            m_value = (int)Mathf.Lerp(start, target, progress);

            yield return null;

            timer += Time.deltaTime;
        }

        m_value = target;

        // The sound started in ShowCountUp is stopped once the final value is set.
        if (m_value == target && m_audioSource != null)
        {
            m_audioSource.Stop();
        }
    }
}
