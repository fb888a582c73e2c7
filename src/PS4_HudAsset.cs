using System.Collections.Generic;
using UnityEngine;

public class PS4_HudAsset : ScriptableObject
{
    public GameObject m_persistentData;
    public GameObject m_buttonStart;
    public GameObject m_buttonHelp;
    public GameObject m_buttonSkipCutscene;
    public GameObject m_buttonUserPicker;
    public GameObject m_buttonBack;
    public GameObject m_buttonConfirm;
    public GameObject m_buttonOptions;
    public GameObject m_buttonsUIManager;
    public GameObject m_buttonLB;
    public GameObject m_buttonRB;

    private Dictionary<UtilsPS4.HudItems, GameObject> m_hudItemMap = new Dictionary<UtilsPS4.HudItems, GameObject>();

    /// <summary>
    /// Must run before GetItem; until then every lookup returns null. Clear comes first so a second
    /// call does not throw on duplicate keys from Add.
    /// </summary>
    public void Initialise()
    {
        m_hudItemMap.Clear();
        m_hudItemMap.Add(UtilsPS4.HudItems.PersistentData, m_persistentData);
        m_hudItemMap.Add(UtilsPS4.HudItems.Button_Start, m_buttonStart);
        m_hudItemMap.Add(UtilsPS4.HudItems.Button_Help, m_buttonHelp);
        m_hudItemMap.Add(UtilsPS4.HudItems.Button_SkipCutscene, m_buttonSkipCutscene);
        m_hudItemMap.Add(UtilsPS4.HudItems.Button_UserPicker, m_buttonUserPicker);
        m_hudItemMap.Add(UtilsPS4.HudItems.Button_Back, m_buttonBack);
        m_hudItemMap.Add(UtilsPS4.HudItems.Button_Confirm, m_buttonConfirm);
        m_hudItemMap.Add(UtilsPS4.HudItems.Button_Options, m_buttonOptions);
        m_hudItemMap.Add(UtilsPS4.HudItems.ButtonsManager, m_buttonsUIManager);
        m_hudItemMap.Add(UtilsPS4.HudItems.Button_LB, m_buttonLB);
        m_hudItemMap.Add(UtilsPS4.HudItems.Button_RB, m_buttonRB);
    }

    /// <summary>
    /// Returns null both for a type that is not mapped, such as None, and for a slot left
    /// unassigned in the asset.
    /// </summary>
    public GameObject GetItem(UtilsPS4.HudItems itemType)
    {
        if (m_hudItemMap.ContainsKey(itemType) == false)
        {
            return null;
        }

        return m_hudItemMap[itemType];
    }
}
