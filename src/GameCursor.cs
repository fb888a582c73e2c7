/*
 * Draws a software cursor or target reticle with IMGUI in place of the system pointer. The static
 * constructor loads four reticle textures from Resources, selects the TargetReticle type and sizes
 * the rectangle. SetCursorType changes the texture, the size and the system-cursor visibility
 * together, and SetOnTarget moves the drawn position to a world point's screen projection. Draw
 * runs in GameInput's OnGUI pass: it follows the live mouse while the game is paused and the
 * stored target position otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GameCursor
{
    /// <summary>
    /// Base edge length in pixels of the square cursor; the on-target reticles use 1.3 times this,
    /// which is 41.6 at the default of 32.
    /// </summary>
    public static float m_initialSize = 32.0f;
    public static bool m_tutorialDisabledCursor = false;
    static bool m_enabled = false;
    static Rect m_rect;
    static float m_halfSize;
    static float m_currentSize;
    static float m_upScale;

    static Vector3 m_position;
    static Texture2D m_cursorTexture;
    /// <summary>
    /// Starts as Normal so the constructor's SetCursorType(TargetReticle) call is not skipped by
    /// the same-type check.
    /// </summary>
    static Enums.CursorType m_currentCursorType = Enums.CursorType.Normal;
    static Enums.CursorType m_restoredCursorType = Enums.CursorType.Normal;

    static Dictionary<Enums.CursorType, Texture2D> m_cursorTypes = new Dictionary<Enums.CursorType, Texture2D>();

    static GameCursor()
    {
        if (m_cursorTypes.Count == 0)
        {
            m_cursorTypes.Add(Enums.CursorType.HUD, LoadTexture("Cursor_HUD"));
            m_cursorTypes.Add(Enums.CursorType.OnDestructibleTargetReticle, LoadTexture("HUD_TargetReticule_OnDestructible"));
            m_cursorTypes.Add(Enums.CursorType.OnEnemyTargetReticle, LoadTexture("HUD_TargetReticule_OnEnemy"));
            m_cursorTypes.Add(Enums.CursorType.TargetReticle, LoadTexture("HUD_TargetReticule_Normal"));
        }

        // Computed once here, so changing m_initialSize afterwards does not change the enlarged
        // size.
        m_upScale = m_initialSize * 1.3f;
        m_position = Input.mousePosition;

        SetCursorType(Enums.CursorType.TargetReticle);
        m_rect = new Rect(0.0f, 0.0f, m_initialSize, m_initialSize);
        SetSize(false);
    }

    public static void SetEnabled( bool enabled)
    {
        m_enabled = enabled;
    }

    public static Enums.CursorType GetCursorType()
    {
        return m_currentCursorType;
    }

    public static void SetCursorType(Enums.CursorType cursorType)
    {
        if (cursorType == m_currentCursorType)
            return;

        m_currentCursorType = cursorType;

        // Normal means the system cursor: the texture is cleared, which makes Draw skip drawing.
        if (cursorType == Enums.CursorType.Normal)
        {
            m_cursorTexture = null;
            Screen.showCursor = true;
            return;
        }

        if (m_currentCursorType == Enums.CursorType.OnDestructibleTargetReticle ||
            m_currentCursorType == Enums.CursorType.OnEnemyTargetReticle)
        {
            SetSize(true);
        }
        else
        {
            SetSize(false);
        }
        Screen.showCursor = false;
        // A type with no loaded texture yields null here, which also leaves Draw drawing nothing.
        m_cursorTexture = GetCursorImage(cursorType);
    }

    public static void SetOnTarget(Enums.CursorType targetType, Vector3 position)
    {
        Vector3 screenPosition = Camera.main.WorldToScreenPoint(position);
        if (screenPosition != m_position)
        {
            m_position = screenPosition;
        }

        // If we're already aiming on the target, or it's not a valid reticle, keep the current reticle
        if (m_currentCursorType == targetType ||
            m_currentCursorType == Enums.CursorType.Normal)
        {
            return;
        }
       
        // Remembered so RestoreTargetCursor can reapply this reticle after another type has
        // replaced it.
        m_restoredCursorType = targetType;
        RestoreTargetCursor();
    }

    public static void RestoreTargetCursor()
    {
        SetCursorType(m_restoredCursorType);
    }

    public static void Draw()
    {
        if (!m_enabled)
        {
            return;
        }

        if (m_cursorTexture == null)
        {
            return;
        }
        
        // While paused, the reticle follows the live mouse instead of the target position.
        if (UtilsMenu.IsGamePaused())
        {
            UpdateRectPosition(Input.mousePosition);
            GUI.DrawTexture(m_rect, m_cursorTexture);
        }
        else
        {
            UpdateRectPosition(m_position);
            
            if (m_currentCursorType != Enums.CursorType.Normal)
            {
                GUI.DrawTexture(m_rect, m_cursorTexture);
            }
        }
    }

    static void SetSize(bool scaleUp)
    {
        if (scaleUp)
        {
            if (m_currentSize == m_upScale)
            {
                return;
            }

            m_currentSize = m_upScale;
        }
        else
        {
            if (m_currentSize == m_initialSize)
            {
                return;
            }

            m_currentSize = m_initialSize;
        }

        m_rect.width = m_currentSize;
        m_rect.height = m_currentSize;
        m_halfSize = m_currentSize * 0.5f;
    }

    static Texture2D GetCursorImage(Enums.CursorType cursorType)
    {
        // Logs and returns null for a type with no entry, or one whose texture failed to load from
        // Resources.
        if (!m_cursorTypes.ContainsKey(cursorType) || m_cursorTypes[cursorType] == null)
        {
            string error = string.Format("TargetReticle: Failed to set cursor image. Invalid cursor type {0}.", cursorType);
            Debug.LogError(error);
            return null;
        }

        return m_cursorTypes[cursorType];
    }

    static Texture2D LoadTexture(string textureName)
    {
        return Resources.Load<Texture2D>(textureName);
    }

    /// <summary>
    /// Centres the rectangle on the point and flips y from screen space (origin bottom-left) to GUI
    /// space (origin top-left), then clamps so the whole cursor stays on screen. Example: on a
    /// 1920x1080 screen with size 32 and point (100, 1000), x = 100 - 16 = 84 and y = (1080 - 1000)
    /// - 16 = 64.
    /// </summary>
    static void UpdateRectPosition(Vector3 position)
    {
        m_rect.x = Mathf.Clamp(position.x - m_halfSize, 0.0f, Screen.width - m_currentSize);
        m_rect.y = Mathf.Clamp((Screen.height - position.y) - m_halfSize, 0.0f, Screen.height - m_currentSize);
    }
}
