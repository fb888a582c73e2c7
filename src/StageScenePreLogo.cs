using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pre-logo scene.
/// </summary>
public class StageScenePreLogo : StageSceneBase 
{
	enum State
	{
		WaitingForSignedInUser,
		NoUserSignInRequired,
		TransitionedToLogo,
	};

	State m_eState;

	/// <summary>
	/// The stage objects.
	/// </summary>
	private List<GameObject>	m_stageObjects = new List<GameObject>();
	
	/// <summary>
	/// Supports scrolling.
	/// </summary>
	/// <returns><c>true</c> if the stage supports scrolling; otherwise, <c>false</c>.</returns>
	public override bool ScrollSupport
	{
		get { return false; }
	}
	
	/// <summary>
	/// Does not fade when entering this stage.
	/// </summary>
	/// <returns><c>true</c> if this stage fades out when leaving; otherwise, <c>false</c>.</returns>
	public override bool FadeOnStateTransition
	{
		get { return false; }
	}
	
	/// <summary>
	/// Gets the stage this type represents.
	/// </summary>
	/// <returns>The stage this type represents.</returns>
	public override SceneStage StageType
	{
		get { return StageSceneBase.SceneStage.PreLogo; }
	}

	/// <summary>
	/// Called when we enter this stage.
	/// </summary>
	public override void EnableStage(object parameter)
	{
		Enabled = true;

		SetSceneItemsEnabled(true);

		GameManager.LastPlayedLevel = null;
		// Leaving the state at NoUserSignInRequired makes Update send the logo message on the next
		// frame.
		m_eState = State.NoUserSignInRequired;
	}
	
	/// <summary>
	/// Called when we leave this stage.
	/// </summary>
	public override void DisableStage()
	{
		if (!Enabled)
		{
			return;
		}
		
		Enabled = false;
		
		SetSceneItemsEnabled(false);
	}
	
	/// <summary>
	/// Called when we are finishing transition out of this stage.
	/// </summary>
	public override void TransitionFromState ()
	{
	}

	/// <summary>
	/// Adds the stage objects.
	/// </summary>
	/// <param name="stageObject">Stage object.</param>
	public override void AddStageObject(GameObject stageObject)
	{
		if (stageObject == null)
		{
			return;
		}
		
		if (m_stageObjects.Contains(stageObject))
		{
			return;
		}
		
		m_stageObjects.Add(stageObject);
		// An object added late takes on the current enabled state at once, so it matches the rest
		// of the stage.
		stageObject.SetActive(Enabled);
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="StageScenePreLogo"/> is enabled.
	/// </summary>
	/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
	protected override bool Enabled
	{
		get;
		set;
	}
	
	/// <summary>
	/// Sets all items within this scene as enabled or disabled.
	/// </summary>
	/// <param name="enabled">If set to <c>true</c> the scene is enabled.</param>
	protected override void SetSceneItemsEnabled(bool enabled)
	{
		foreach (GameObject obj  in m_stageObjects) 
		{
			obj.SetActive(enabled);
		}
	}
	
	/// <summary>
	/// Called when this game object is created, but before 'Start' is called
	/// Used to set initial values, find objects, disable rendering and override values set in the editor
	/// 
	/// Also initialise any references and variables
	/// </summary>
	private void Awake()
	{
		Enabled = true;
		DisableStage();
	}
	
	/// <summary>
	/// Update is called every frame, if the MonoBehaviour is enabled.
	/// </summary>
	private void Update()
	{
		// Update runs whatever Enabled is, so the state alone stops a repeat: after
		// TransitionedToLogo no more messages go out.
		switch  (m_eState)
		{
		case State.WaitingForSignedInUser:
			break;
		case State.NoUserSignInRequired:
			GameInput.SendMenuMessage(Enums.InputMenuMessageID.Transition_PreLogoToLogo, null);
			m_eState = State.TransitionedToLogo;
			break;
		case State.TransitionedToLogo:
			break;
		}
	}
}
