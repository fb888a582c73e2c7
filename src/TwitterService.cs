/*
 * Runs a two-state loop: Start sets idle, and Update, when in the post state, calls DoPost once
 * and returns to idle. Login does nothing, and IsSessionValid and PostMessage both return false.
 */
using UnityEngine;

public class TwitterService : MonoBehaviour
{
    
    private enum State
    {
        STATE_IDLE,
        STATE_POST,

        STATE_NUM
    };

    private static TwitterService activeInstance;

    private State m_state;


    public static TwitterService ActiveInstance
    {
        get { return activeInstance; }
    }

    // called when the object is created
    void Awake()
    {
    }

    // called on the first frame
    void Start()
    {
        m_state = State.STATE_IDLE;
    }

    void Update()
    {
        switch (m_state)
        {
            case (State.STATE_IDLE):
                {
                    break;
                }
            case (State.STATE_POST):
                {
                    DoPost();
                    m_state = State.STATE_IDLE;
                    break;

                }
        }
    }

    void OnDestroy()
    {
        // Clears the static reference only when it points at this object, so destroying another
        // instance leaves it in place.
        if (activeInstance == this)
        {
            activeInstance = null;
        }
    }


    public void Login()
    {
    }

    public bool IsSessionValid()
    {
        return false;
    }
       
    public bool PostMessage(string message, string link, string imagePath)
    {
        return false;
    }



    private void DoPost()
    {


    }
}
