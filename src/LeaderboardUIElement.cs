using UnityEngine;

public class LeaderboardUIElement : MonoBehaviour 
{
	public LocalisedText m_cRank;
	public LocalisedText m_cName;
	public LocalisedText m_cScore;
	public GameMenuItem MenuItem { get; private set; }

	void Awake()
	{
		// MenuItem is null if this object has no GameMenuItem component.
		MenuItem = this.gameObject.GetComponent<GameMenuItem>();
	}

}
