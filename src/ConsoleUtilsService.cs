using UnityEngine;

public class ConsoleUtilsService : MonoBehaviour
{
    public delegate void            CB_OnOnlineStateChanged(ConsoleUtilsService.OnlineState eCurrentState);

    private IConsoleUtilsServiceImpl    m_cConsoleImpl;
    public bool                     m_DEBUGToggleOnlineStatus = true;

    //Singleton-ish object
    private static ConsoleUtilsService  sm_cSingleton = null;


    #region Unity methods
    /// <summary>
    /// The first instance survives scene loads. Later duplicates destroy only this component, so
    /// the static calls below reach a single instance.
    /// </summary>
    void Awake()
    {
        //Singleton-ish object
        if (null == sm_cSingleton)
        {
            sm_cSingleton = this;
            DontDestroyOnLoad(this);
            m_cConsoleImpl = new ConsoleUtilsServiceImpl_Standalone();
        }
        else
        {
            Destroy(this);
        }
    }

    void Update()
    {
        if (null != sm_cSingleton)
        {
            m_cConsoleImpl.Update();
        }
    }
    #endregion


    #region Public API
    public enum OnlineState
    {
        Unknown = 0,
        Offline,
        Online,
    };

    /// <summary>
    /// Unknown means no instance exists, which is distinct from a reported Offline.
    /// </summary>
    static public OnlineState GetOnlineState()
    {
        if (null != sm_cSingleton)
        {
            return sm_cSingleton.m_cConsoleImpl.GetOnlineState();
        }

        return OnlineState.Unknown;
    }

    /// <summary>
    /// Calls made before an instance exists are dropped, not queued.
    /// </summary>
    static public void SetOnlineStatusCallback(CB_OnOnlineStateChanged cbOnOnlineStateChanged)
    {
        if (null != sm_cSingleton)
        {
            sm_cSingleton.m_cConsoleImpl.SetOnlineStatusCallback(cbOnOnlineStateChanged);
        }
    }

    static public void RequestSystemUI_Help()
    {
        if (null != sm_cSingleton)
        {
            sm_cSingleton.m_cConsoleImpl.SummonSystemUI_Help();
        }
    }

    #endregion
}
