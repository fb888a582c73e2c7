/*
 * Draws a full-screen texture tinted black and fades its alpha up (to the texture) or down (to the
 * scene), raising an event when each fade finishes. The public calls only set the direction and
 * state. OnGUI advances alpha on repaint events, and Update finishes a fade when alpha reaches
 * exactly 1 or 0. FadeToTextureToSecene chains both fades: it holds on the texture for a number of
 * seconds and then fades back.
 */
using UnityEngine;

public class FadeInOut : MonoBehaviour
{
    public enum FadeState
    {
        None,
        FadeToScene,
        FadeToTexture,
    }

    public delegate void    OnFade();
    public event            OnFade m_onFadeToTextureEnded;
    public event            OnFade m_onFadeToSceneEnded;

    public float            m_fadeToTextureSpeed            = 1;
    public float            m_fadeToSceneSpeed              = 1;
    public FadeState        m_initialState;
    public Texture2D        m_textureToFade; // Texture to draw for fading

    private bool            m_enabledTimer;
    private bool            m_stayOnTexture;

    private float           m_timer;
    private float           m_noofTimeToStayOnTexture;

    private float           m_currentFadeToTextureSpeed     = 1.0f;
    private float           m_currentFadeToSceneSpeed       = 1.0f;

    /// <summary>
    /// Starts at 1, so a scene whose initial state is FadeToScene begins fully covered and fades
    /// in.
    /// </summary>
    private float           m_alpha                         = 1.0f; // Fading parameter (0,1)
    private float           m_direction                     = 1.0f; // Fade direction

    private FadeState       m_state;


    /// <summary>
    /// Example: with both speeds 1 and alpha 0, FadeToTextureToSecene(2) fades in over about one
    /// second, holds for two seconds of Time.time, raises m_onFadeToTextureEnded and then fades out
    /// over about one second.
    /// </summary>
    public void FadeToTextureToSecene(float noofSecondsOnTexture)
    {
        m_stayOnTexture = true;
        m_noofTimeToStayOnTexture = noofSecondsOnTexture;

        FadeToTexture();
    }

    public void FadeToScene()
    {
        m_direction = -1;
        m_state = FadeState.FadeToScene;
    }

    public void FadeToTexture()
    {
        m_direction = 1.0f;
        m_state = FadeState.FadeToTexture;
    }

    private void Start()
    {
        if(m_textureToFade == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().ToString(), "fade to texture", name);
        }

        m_currentFadeToTextureSpeed = m_fadeToTextureSpeed;
        m_currentFadeToSceneSpeed = m_fadeToSceneSpeed;
        m_state = m_initialState;
        // State None leaves the direction at 1 but draws nothing until FadeToScene or
        // FadeToTexture is called.
        m_direction = (m_state == FadeState.FadeToScene) ? -1.0f : 1.0f;
    }

    private void Update()
    {
        if (m_state == FadeState.None)
        {
            return;
        }

        // Game manager does not time scale the fade texture (instead GameObject.SetActive(false) is called), so handle use of Time.deltaTime i.e. when no timer manager present in scene
        #region Speed Increases/Decreases when Time.TimeScale==0
        if (m_state == FadeState.FadeToTexture && m_alpha == 1)
        {
            // The hold timer starts on the first Update after alpha reaches 1, not when the fade
            // was requested.
            if (m_stayOnTexture)
            {
                // Time-scale may be 0 and not game manager active, so manually handle timing
                if (!m_enabledTimer)
                {
                    m_enabledTimer = true;
                    m_timer = Time.time;
                }

                float diff = Time.time - m_timer;

                // Stay on texture for required duration
                if (diff >= m_noofTimeToStayOnTexture)
                {
                    m_stayOnTexture = false;
                    m_enabledTimer = false;
                    m_noofTimeToStayOnTexture = 0;

                    // Raise event and fade back to scene
                    if (m_onFadeToTextureEnded != null)
                    {
                        m_onFadeToTextureEnded();
                    }

                    FadeToScene();
                }
            }
            else
            {
                // Raise event
                if (m_onFadeToTextureEnded != null)
                {
                    m_onFadeToTextureEnded();
                }

                m_currentFadeToTextureSpeed = m_fadeToTextureSpeed;
            }
        }
        else if (m_state == FadeState.FadeToScene && m_alpha == 0)
        {
            // Clearing the state stops both the drawing and this check, so the scene-end event
            // fires once per fade.
            m_state = FadeState.None;

            if(m_onFadeToSceneEnded != null)
            {
                m_onFadeToSceneEnded();
            }

            m_currentFadeToSceneSpeed = m_fadeToSceneSpeed;
        }
        #endregion
    }

    private void OnGUI()
    {
        if(m_textureToFade == null)
        {
            return;
        }

        if (m_state == FadeState.None)
        {
            return;
        }

        // Calculate fade speed
        float speed = (m_state == FadeState.FadeToTexture) ? m_currentFadeToTextureSpeed : m_currentFadeToSceneSpeed;
      
        // Calculate fade alpha
        if (Event.current.type == EventType.Repaint)
        {
            // Alpha changes by deltaTime times speed on each repaint, so speed 1 takes about a
            // second for a full fade and speed 2 about half that; Clamp01 makes the exact 0 and 1
            // checks in Update reachable.
            m_alpha += Time.deltaTime * speed * m_direction;
            m_alpha = Mathf.Clamp01(m_alpha);
        }

        // Set black opacity
        GUI.color = new Color(0, 0, 0, m_alpha);

        // Draw Texture
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_textureToFade);
    }
}
