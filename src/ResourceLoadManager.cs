/*
 * Queues Resources.Load requests and serves them one at a time, one step per frame, on a single
 * hidden manager object that survives scene loads. The static calls create the manager on first
 * use. Each request is a small state machine: it loads on one frame, passes the result to its
 * callback on the next, and is removed from the queue on the frame after.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

/////
// Manually loads resources in chunks via coroutine, avoiding framerate drops
public class ResourceLoadManager : MonoBehaviour
{
	//
	private static ResourceLoadManager sm_Instance = null;

	/// <summary>
	/// Served first in, first out; only the head entry advances each frame.
	/// </summary>
	private List<AsyncResourceLoadTaskBase> m_lstAsyncResourceRequests = new List<AsyncResourceLoadTaskBase>( 32 );


	public static void Create()
	{
		Instance();
	}

	public static void RequestAsyncResource( string strResourcePath, System.Action<Object> fnToAssignReferenceWhenResourceLoaded )
	{
		Instance().m_lstAsyncResourceRequests.Add( new AsyncResourceLoadTaskBase( strResourcePath, fnToAssignReferenceWhenResourceLoaded ) );
	}

	public static bool IsCurrentlyLoadingResources()
	{
		// Also counts the finished head entry until Update removes it.
		return Instance().m_lstAsyncResourceRequests.Count > 0;
    }

	
	private static ResourceLoadManager Instance()
	{
		if( null == sm_Instance )
		{
			GameObject go = new GameObject( "ResourceLoadManager" );
			// AddComponent runs Awake at once, which sets sm_Instance, so the value returned below
			// is the new component.
			go.AddComponent( typeof( ResourceLoadManager ) );
			DontDestroyOnLoad( go );
		}

		return sm_Instance;
	}

	void Awake()
	{
		// A newer manager takes over, and the older component is destroyed.
		if (null != sm_Instance) 
		{
			Destroy (sm_Instance);
		}

		sm_Instance = this;
    }


	void Update()
	{
		if( m_lstAsyncResourceRequests.Count > 0 )
		{
			switch( m_lstAsyncResourceRequests[0].CurrentState )
			{
			case AsyncResourceLoadTaskBase.State.Init:
			case AsyncResourceLoadTaskBase.State.Loading:
				m_lstAsyncResourceRequests[0].Update();
				break;

			case AsyncResourceLoadTaskBase.State.Done:
				m_lstAsyncResourceRequests.RemoveAt( 0 );
				break;
			}
		}
	}

	[Conditional("RESOURCELOADMANAGER_DEBUG")]
	private static void DEBUGLog(string strOutput)
	{
		UnityEngine.Debug.Log(strOutput);
	}

	////
	//
	private class AsyncResourceLoadTaskBase
	{
		public enum State
		{
			Init,
			Loading,
			Done
		}


		private string	m_strResourcePath;
        private Object m_cResourceRequest;
		public State CurrentState { get; private set; }

		private System.Action<Object> m_fnAssignReferenceWhenResourceLoaded;


		public AsyncResourceLoadTaskBase( string strResourcePath, System.Action<Object> fnToAssignReferenceWhenResourceLoaded )
		{
			m_strResourcePath = strResourcePath;
			m_fnAssignReferenceWhenResourceLoaded = fnToAssignReferenceWhenResourceLoaded;

			CurrentState = State.Init;
		}

		public State Update()
		{
			switch( CurrentState )
			{
			case State.Init:
				//StartLoading
				m_cResourceRequest = Resources.Load( m_strResourcePath );

				CurrentState = State.Loading;
				break;

			case State.Loading:
				//ResourceLoaded
				OnResourceLoaded( m_cResourceRequest );
				CurrentState = State.Done;
				break;

			case State.Done:
				break;
			}

			return CurrentState;
		}

		private void OnResourceLoaded(Object cLoadedResource)
		{
			m_fnAssignReferenceWhenResourceLoaded( cLoadedResource );
		}
	}
}
