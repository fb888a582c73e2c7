using System.Collections.Generic;
using UnityEngine;

public class PS4BottomButtonsManager : MonoBehaviour
{
    public enum ItemType
    {
        Confirm,
        Back,
        HelpMenu,
        UserPicker,
        Options
    };

    public GameObject m_parentObject;
    public PS4_SpawnItem m_ps4Confirm;
    public PS4_SpawnItem m_ps4Back;
    public PS4_SpawnItem m_ps4Help;
    public PS4_SpawnItem m_ps4UserPicker;
    public PS4_SpawnItem m_ps4Options;

    /// <summary>
    /// IsValid treats a missing key and a null value the same way, as no item.
    /// </summary>
    private Dictionary<ItemType, GameMenuItem> m_mapping = new Dictionary<ItemType, GameMenuItem>();

    void OnDestroy()
    {
        UserService.UnRegisterUserNameChangedEvent(OnActiveUserChanged);
    }

    void Awake()
    {
    }

    /// <summary>
    /// Registration happens in Start, after every Awake has run, so the UserService instance set up
    /// in its Awake can exist. If it does not, registration fails silently.
    /// </summary>
    void Start()
    {
        UserService.RegisterUserNameChangedEvent(OnActiveUserChanged);
    }

    /// <summary>
    /// The passed name is ignored. The name is fetched again and trimmed with an ellipsis to the
    /// platform default length.
    /// </summary>
    private void OnActiveUserChanged(string newName)
    {
        if (IsValid(ItemType.UserPicker) == false)
        {
            return;
        }

        m_mapping[ItemType.UserPicker].SetText(UserService.GetActiveUsersGameDisplayName_ValidateAndTrim(UserService.k_iPlatformDefaultUsernameLengthMax));
    }

    private bool HasSpawnedItem(ItemType itemType)
    {
        return m_mapping.ContainsKey(itemType);
    }

    private bool IsValid(ItemType itemType)
    {
        if (HasSpawnedItem(itemType) == false)
        {
            return false;
        }

        if (m_mapping[itemType] == null)
        {
            return false;
        }

        return true;
    }
}
