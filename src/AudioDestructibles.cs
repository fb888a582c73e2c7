/*
 * Catalogues destructible-object audio as one DestructibleStages set per object kind, held in
 * serialized fields of a ScriptableObject asset. Initialise rebuilds m_audioClips, mapping every
 * Category value to its matching field, and GetStageInfo reads that map to return one stage's
 * information for a category. The map starts empty, so Initialise must run before lookups, or
 * every category resolves to null. Generic is mapped to null on purpose, so it never yields stage
 * information. AudioAssetType tags the asset as the Destructibles kind for code that handles it
 * through IAudioContainer.
 */
using System.Collections.Generic;


/// <summary>
/// Cataloges all the audio clips for destructible objects, per destruction stage
/// </summary>
public class AudioDestructibles
	: UnityEngine.ScriptableObject, IAudioContainer
{
	/// <summary>
	/// Each field starts as a new, empty DestructibleStages, so every category except Generic maps
	/// to a non-null entry unless a field is later set to null.
	/// </summary>
	public DestructibleStages m_art1 = new DestructibleStages();
	public DestructibleStages m_art2 = new DestructibleStages();
	public DestructibleStages m_barrel = new DestructibleStages();
	public DestructibleStages m_bath = new DestructibleStages();
	public DestructibleStages m_bed = new DestructibleStages();
	public DestructibleStages m_boxDonuts = new DestructibleStages();
	public DestructibleStages m_camera = new DestructibleStages();
	public DestructibleStages m_chairCasino = new DestructibleStages();
	public DestructibleStages m_chairEgg = new DestructibleStages();
	public DestructibleStages m_chairExec = new DestructibleStages();
	public DestructibleStages m_chairWaiting = new DestructibleStages();
	public DestructibleStages m_cupboard = new DestructibleStages();
	public DestructibleStages m_avDesk = new DestructibleStages();
	public DestructibleStages m_deskExecutive = new DestructibleStages();
	public DestructibleStages m_deskLShapeA = new DestructibleStages();
	public DestructibleStages m_deskLShapeB = new DestructibleStages();
	public DestructibleStages m_deskStandardA = new DestructibleStages();
	public DestructibleStages m_deskStandardB = new DestructibleStages();
	public DestructibleStages m_deskStudy = new DestructibleStages();
	public DestructibleStages m_dinerTable = new DestructibleStages();
	public DestructibleStages m_dumpster = new DestructibleStages();
	public DestructibleStages m_foodShelf = new DestructibleStages();
	public DestructibleStages m_fountain = new DestructibleStages();
	public DestructibleStages m_fridge = new DestructibleStages();
	public DestructibleStages m_fruitMachine = new DestructibleStages();
	public DestructibleStages m_gymWeightsBench = new DestructibleStages();
	public DestructibleStages m_kitchen = new DestructibleStages();
	public DestructibleStages m_lampTall = new DestructibleStages();
	public DestructibleStages m_locker = new DestructibleStages();
	public DestructibleStages m_pcOrange = new DestructibleStages();
	public DestructibleStages m_phoneBooth = new DestructibleStages();
	public DestructibleStages m_policeCar = new DestructibleStages();
	public DestructibleStages m_rouletteTable = new DestructibleStages();
	public DestructibleStages m_serverA = new DestructibleStages();
	public DestructibleStages m_serverB = new DestructibleStages();
	public DestructibleStages m_serverC = new DestructibleStages();
	public DestructibleStages m_shelf = new DestructibleStages();
	public DestructibleStages m_sink = new DestructibleStages();
	public DestructibleStages m_speaker = new DestructibleStages();
	public DestructibleStages m_toilet = new DestructibleStages();
	public DestructibleStages m_treePot = new DestructibleStages();
	public DestructibleStages m_washingMachine = new DestructibleStages();
	public DestructibleStages m_waterCooler = new DestructibleStages();


	/// <summary>
	/// Filled only by Initialise, which pairs each Category with one of the fields above.
	/// </summary>
	public Dictionary<Category, DestructibleStages> m_audioClips = new Dictionary<Category, DestructibleStages>();

	/// <summary>
	/// Values are implicit and count from 0 in declaration order (Generic is 0, Art_1 is 1, and so
	/// on), so inserting a member renumbers every member after it, including values reached through
	/// int casts.
	/// </summary>
	public enum Category
	{
		Generic,
		Art_1,
		Art_2,
		Barrel,
		Bath,
		Bed,
		Box_Donuts,
		CameraWithStand,
		Chair_Casino,
		Chair_Egg,
		Chair_Exec,
		Chair_Waiting,
		Cupboard,
		Desk_AV,
		Desk_Executive,
		Desk_L_Shape_A,
		Desk_L_Shape_B,
		Desk_Standard_A,
		Desk_Standard_B,
		Desk_Study,
		Diner_Table,
		Dumpster,
		FoodShelf,
		Fountain,
		Fridge,
		FruitMachine,
		GymWeightsBench,
		Kitchen,
		Lamp_Tall,
		Locker,
		PC_Orange,
		PhoneBooth,
		Police_Car,
		RouletteTable,
		Server_A,
		Server_B,
		Server_C,
		Shelf,
		Sink,
		Speaker,
		Toilet,
		Tree_Pot,
		WashingMashine,
		Water_Cooler,
	}

	/// <summary>
	/// Clears and refills the map with exactly one key for each Category member, which is 44
	/// entries.
	/// </summary>
	public void Initialise()
	{
		// Dictionary.Add throws on a duplicate key, so clearing first lets Initialise be called
		// again without an exception.
		m_audioClips.Clear();
		// Generic gets an explicit null entry, so GetStageInfo returns null for it through its
		// null check rather than through the missing-key check.
		m_audioClips.Add(Category.Generic, null);
		m_audioClips.Add(Category.Art_1, m_art1);
		m_audioClips.Add(Category.Art_2, m_art2);
		m_audioClips.Add(Category.Barrel, m_barrel);
		m_audioClips.Add(Category.Bath, m_bath);
		m_audioClips.Add(Category.Bed, m_bed);
		m_audioClips.Add(Category.Box_Donuts, m_boxDonuts);
		m_audioClips.Add(Category.CameraWithStand, m_camera);
		m_audioClips.Add(Category.Chair_Casino, m_chairCasino);
		m_audioClips.Add(Category.Chair_Egg, m_chairEgg);
		m_audioClips.Add(Category.Chair_Exec, m_chairExec);
		m_audioClips.Add(Category.Chair_Waiting, m_chairWaiting);
		m_audioClips.Add(Category.Cupboard, m_cupboard);
		m_audioClips.Add(Category.Desk_AV, m_avDesk);
		m_audioClips.Add(Category.Desk_Executive, m_deskExecutive);
		m_audioClips.Add(Category.Desk_L_Shape_A, m_deskLShapeA);
		m_audioClips.Add(Category.Desk_L_Shape_B, m_deskLShapeB);
		m_audioClips.Add(Category.Desk_Standard_A, m_deskStandardA);
		m_audioClips.Add(Category.Desk_Standard_B, m_deskStandardB);
		m_audioClips.Add(Category.Desk_Study, m_deskStudy);
		m_audioClips.Add(Category.Diner_Table, m_dinerTable);
		m_audioClips.Add(Category.Dumpster, m_dumpster);
		m_audioClips.Add(Category.FoodShelf, m_foodShelf);
		m_audioClips.Add(Category.Fountain, m_fountain);
		m_audioClips.Add(Category.Fridge, m_fridge);
		m_audioClips.Add(Category.FruitMachine, m_fruitMachine);
		m_audioClips.Add(Category.GymWeightsBench, m_gymWeightsBench);
		m_audioClips.Add(Category.Kitchen, m_kitchen);
		m_audioClips.Add(Category.Lamp_Tall, m_lampTall);
		m_audioClips.Add(Category.Locker, m_locker);
		m_audioClips.Add(Category.PC_Orange, m_pcOrange);
		m_audioClips.Add(Category.PhoneBooth, m_phoneBooth);
		m_audioClips.Add(Category.Police_Car, m_policeCar);
		m_audioClips.Add(Category.RouletteTable, m_rouletteTable);
		m_audioClips.Add(Category.Server_A, m_serverA);
		m_audioClips.Add(Category.Server_B, m_serverB);
		m_audioClips.Add(Category.Server_C, m_serverC);
		m_audioClips.Add(Category.Shelf, m_shelf);
		m_audioClips.Add(Category.Sink, m_sink);
		m_audioClips.Add(Category.Speaker, m_speaker);
		m_audioClips.Add(Category.Toilet, m_toilet);
		m_audioClips.Add(Category.Tree_Pot, m_treePot);
		m_audioClips.Add(Category.WashingMashine, m_washingMachine);
		m_audioClips.Add(Category.Water_Cooler, m_waterCooler);
	}

	public UtilsAudio.AssetTypes AudioAssetType
	{
		get { return UtilsAudio.AssetTypes.Destructibles; }
	}

	/// <summary>
	/// Destructible audio is fetched through GetStageInfo; this interface method returns null for
	/// every category.
	/// </summary>
	public UnityEngine.AudioClip GetRandomClip(int category)
	{
		return null;
	}

	/// <summary>
	/// Returns null when the category has no key (for example before Initialise) or maps to null
	/// (Generic); otherwise the category's DestructibleStages chooses the stage's information.
	/// </summary>
	public DestructibleStage GetStageInfo(Category category, DestructibleStages.Stage stage)
	{
		// Before Initialise runs the map is empty, so this check returns null instead of letting
		// the indexer throw KeyNotFoundException.
		if (!m_audioClips.ContainsKey(category))
			return null;

		if(m_audioClips[category] == null)
			return null;

		// The result is whatever that DestructibleStages returns for the stage, so it can still be
		// null.
		return m_audioClips[category].GetStageInfo(stage);
	}

}
