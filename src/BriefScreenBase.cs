/*
 * Runs a simpler briefing panel. Start turns the cursor off, subscribes the one button, fills the
 * title with the current level's display name and hides the title and every text. OnShow reveals
 * them at once and turns the cursor back on, and selecting the button hides them again. OnHidden
 * only raises m_onBriedEnded, leaving the HUD and the parent object alone.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class BriefScreenBase : MonoBehaviour
{
    public delegate void OnBriefEnded();

    public event OnBriefEnded m_onBriedEnded;

    public List<TextMesh> m_texts = new List<TextMesh>();
    public GameMenuItem m_button;

    public LocalisedText m_title;

    private Animator m_animator;

    private void Start()
    {
        GameCursor.SetEnabled(false);
        m_animator = GetComponent<Animator>();

        if (m_animator == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Animator", name);
        }

        if (m_button == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Game Menu Item button script", name);
        }
        else
        {
            m_button.m_onSelected += HandleButtonSelected;
        }

        if (m_title != null)
        {
            // When the level has no info or an empty display name, the title keeps whatever text
            // it already had.
            LevelInfo info = UtilsGame.GetLevelInfo(GameManager.CurrentLevel);
            if (info != null && !string.IsNullOrEmpty(info.m_displayName))
            {
                m_title.FormatText(info.m_displayName);
            }
            // Hide title
            m_title.gameObject.SetActive(false);
        }

        // Counts every slot, null or not, only so the error names the right position; for example,
        // a null third entry reports "Text at index 2".
        int index = 0;
        foreach(TextMesh text in m_texts)
        {
            if (text == null)
            {
                UtilsErrors.ThrowNullRefException(GetType().Name, "Text at index " + index, name);
            }
            else
            {
                // Hide all text.
                text.gameObject.SetActive(false);
            }
            ++index;
        }
    }

    private void OnShow()
    {
        SetVisible(true);

        // Activate game cursor.
        GameCursor.SetCursorType(Enums.CursorType.Normal);
        GameCursor.SetEnabled(true);
    }

    private void SetVisible(bool visible)
    {
        if (m_button != null)
        {
            // Goes through the button's own SetVisible instead of toggling its GameObject, unlike
            // the title and texts.
            m_button.SetVisible(visible);
        }

        if (m_title != null)
        {
            m_title.gameObject.SetActive(visible);
        }

        foreach(TextMesh text in m_texts)
        {
            if (text != null)
            {
                text.gameObject.SetActive(visible);
            }
        }
    }

    private void OnHidden()
    {
        if (m_onBriedEnded != null)
        {
            m_onBriedEnded();
        }
    }

    private void HandleButtonSelected(GameMenuItem item)
    {
        SetVisible(false);
    }
}
