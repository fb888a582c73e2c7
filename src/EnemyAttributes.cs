/*
 * Defines level-based enemy tuning. An Attribute grows linearly from its initial value by its
 * increase rate per level and is clamped to a maximum. AttributeDamage does the same for both ends
 * of a damage range, and EnemyAttributes groups one Attribute for each Category.
 * EnemyAttributesLevel holds one enemy category's level for each attribute. It turns a level,
 * optionally scaled by a multiplier, into a value through EnemyAttributes, using a separate health
 * ceiling for bosses. GameLevelAttributes records which difficulty modes each level has been
 * completed in.
 */
using UnityEngine;

[System.Serializable]
public class Attribute
{
    public float   m_maximumLevelReadOnly = 1.0f;
    public float   m_initialValue = 1.0f;
    public float   m_maximumValue = 1.0f;
    public float   m_increaseRate = 1.0f;
    //===========================================
    public void Initialise()
    {
        // This is the number of increase steps from the initial to the maximum value. For example,
        // initial 1, maximum 5 and rate 0.5 give 8. A zero rate gives infinity, or NaN when the
        // initial value equals the maximum.
        m_maximumLevelReadOnly = (m_maximumValue - m_initialValue) / m_increaseRate;
    }
    //-------------------------------------------
    public float GetValueForLevel(int level)
    {
        // Uses the attribute's own maximum as the ceiling.
        return GetValueForLevel(level, m_maximumValue);
    }
    //-------------------------------------------
    public float GetValueForLevel(int level, float overrideMaxValue)
    {
        // Level 1 returns the initial value exactly, but level 2 already adds two increase steps.
        if (level == 1)
        {
            return m_initialValue;
        }

        // For example, with initial 10, rate 2 and maximum 20, level 3 gives 3*2+10 = 16, and
        // level 6 gives 22, which is clamped to 20. Negative levels fall below the initial value
        // and are clamped back up to it.
        float val = (level * m_increaseRate) + m_initialValue;
        val = Mathf.Clamp(val, m_initialValue, overrideMaxValue);

        return val;
    }
    //-------------------------------------------
    public float GetValueForLevelHalfIncreaseRate(int level)
    {
        if (level == 1)
        {
            return m_initialValue;
        }

        // Same curve with half the rate. Initial 10 and rate 2 at level 3 give 3*1+10 = 13.
        float increaseRate = m_increaseRate / 2.0f;
        float val = (level * increaseRate) + m_initialValue;
        val = Mathf.Clamp(val, m_initialValue, m_maximumValue);

        return val;
    }
}
//--------------------------------------------------------------------
[System.Serializable]
public class AttributeDamage
{
    public DamageInfo   m_range = new DamageInfo();
    public float        m_maximumMinValue = 1.0f;
    public float        m_maximumMaxValue = 1.0f;
    public float        m_increaseRate = 1.0f;
    //===========================================
    public void GetValueForLevel(out float min, out float max, out float difference, int level, bool fullIncreaseRate)
    {
        // Both ends of the range share the level and the rate, but each has its own ceiling.
        min = GetValue(level, m_range.m_minimumDamage, m_maximumMinValue, fullIncreaseRate);
        max = GetValue(level, m_range.m_maximumDamage, m_maximumMaxValue, fullIncreaseRate);
        difference = DamageInfo.GetDamageDifference(min, max);
    }
    //-------------------------------------------
    private float GetValue(int level, float initialValue, float maxValue, bool fullIncreaseRate)
    {
        if (level == 1)
        {
            return initialValue;
        }

        // Passing false halves the step, the same as Attribute.GetValueForLevelHalfIncreaseRate.
        float increaseRate = fullIncreaseRate ? m_increaseRate : (m_increaseRate / 2.0f);

        // For example, minimum damage 5, rate 1 and ceiling 8 at level 4 with the full rate give
        // 4+5 = 9, which is clamped to 8.
        float val = (level * increaseRate) + initialValue;
        val = Mathf.Clamp(val, initialValue, maxValue);

        return val;
    }
}
//--------------------------------------------------------------------
[System.Serializable]
public class EnemyAttributes
{
    public enum Category
    {
        Health,
        Speed,
        Damage,
        ShootingDistance,
        HearingRadius,
        VisionAngle,
        PatrolPointWaitTime,
    }
    //---------------------------------------
    public float        m_bossMaxHealth = 300.0f;
    //---------------------------------------
    public Attribute    m_health = new Attribute();
    public Attribute    m_speed = new Attribute();
    public Attribute    m_damage = new Attribute();
    public Attribute    m_shootingDistance = new Attribute();
    public Attribute    m_hearingRadius = new Attribute();
    public Attribute    m_visionAngle = new Attribute();
    public Attribute    m_patrolPointWaitTime = new Attribute();
    //===========================================
    public void Initialise()
    {
        m_health.Initialise();
        m_speed.Initialise();
        m_damage.Initialise();
        m_shootingDistance.Initialise();
        m_hearingRadius.Initialise();
        m_visionAngle.Initialise();
        m_patrolPointWaitTime.Initialise();
    }
    //-------------------------------------------
    public float GetBossHealthValueForLevel(int level)
    {
        // Bosses use the normal health curve, but it is capped at m_bossMaxHealth instead of the
        // attribute's own maximum.
        return m_health.GetValueForLevel(level, m_bossMaxHealth);
    }
    //-------------------------------------------
    public float GetValueForLevel(Category category, int level)
    {
        // Each category maps to one attribute field. Values outside the enum fall through and
        // return 0.
        switch (category)
        {
            case Category.Health:
                return m_health.GetValueForLevel(level);
            case Category.Speed:
                return m_speed.GetValueForLevel(level);
            case Category.Damage:
                return m_damage.GetValueForLevel(level);
            case Category.ShootingDistance:
                return m_shootingDistance.GetValueForLevel(level);
            case Category.HearingRadius:
                return m_hearingRadius.GetValueForLevel(level);
            case Category.VisionAngle:
                return m_visionAngle.GetValueForLevel(level);
            case Category.PatrolPointWaitTime:
                // Wait time is inverted, so it shrinks as the level rises. With initial 1, rate 1
                // and maximum 5, level 1 gives 5-1 = 4, level 2 gives 5-3 = 2, and level 4 onward
                // gives 0.
                float value = m_patrolPointWaitTime.GetValueForLevel(level);
                return (m_patrolPointWaitTime.m_maximumValue - value);
        }
        return 0.0f;
    }
}
//--------------------------------------------------------------------
[System.Serializable]
public class EnemyAttributesLevel
{
    public string                   m_name;
    public Enums.EnemyCategories    m_category = Enums.EnemyCategories.Standard;
    public int                      m_healthLevel = 1;
    public int                      m_speedLevel = 1;
    public int                      m_damageLevel = 1;
    public int                      m_shootingDistanceLevel = 1;
    public int                      m_hearingRadiusLevel = 1;
    public int                      m_visionAngleLevel = 1;
    public int                      m_patrolPointWaitingTimeLevel = 1;
    //===========================================
    public void SetCategory(Enums.EnemyCategories category)
    {
        m_category = category;
        // The name always follows the category and is overwritten on every call.
        m_name = m_category.ToString();
    }
    //-------------------------------------------
    public bool GetValueForLevel(out float value, int attributesLevelMultiplier, EnemyAttributes.Category category, EnemyAttributes baseAttributes)
    {
        value = 0.0f;

        if (baseAttributes == null)
        {
            return false;
        }

        // The stored level is multiplied by the caller's multiplier. For example, health level 3
        // with multiplier 2 reads level 6 from the curve.
        int level = GetLevelForCategory(category) * attributesLevelMultiplier;

        // A stored level of 0 or a multiplier of 0 means no value: the method returns false and
        // leaves value at 0.
        if (level == 0)
        {
            return false;
        }

        // Only boss health uses the boss ceiling. Every other boss attribute, and every non-boss
        // attribute, uses the regular curves.
        if (m_category == Enums.EnemyCategories.Boss && category == EnemyAttributes.Category.Health)
        {
            value = baseAttributes.GetBossHealthValueForLevel(level);
        }
        else
        {
            value = baseAttributes.GetValueForLevel(category, level);
        }

        return true;
    }
    //-------------------------------------------
    public bool GetValueForLevel(out float value, EnemyAttributes.Category category, EnemyAttributes baseAttributes)
    {
        // Reads the stored level unscaled, with a multiplier of 1.
        return GetValueForLevel(out value, 1, category, baseAttributes);
    }
    //-------------------------------------------
    public int GetLevelForCategory(EnemyAttributes.Category category)
    {
        switch (category)
        {
            case EnemyAttributes.Category.Health:
                return m_healthLevel;
            case EnemyAttributes.Category.Speed:
                return m_speedLevel;
            case EnemyAttributes.Category.Damage:
                return m_damageLevel;
            case EnemyAttributes.Category.ShootingDistance:
                return m_shootingDistanceLevel;
            case EnemyAttributes.Category.HearingRadius:
                return m_hearingRadiusLevel;
            case EnemyAttributes.Category.VisionAngle:
                return m_visionAngleLevel;
            case EnemyAttributes.Category.PatrolPointWaitTime:
                return m_patrolPointWaitingTimeLevel;
        }
        // A category outside the switch gives level 0, so GetValueForLevel returns false for it.
        return 0;
    }
}
//--------------------------------------------------------
// used to keep track of what the player has completed
// can be used to lock difficulties
[System.Serializable]
public class GameLevelAttributes
{
    public Enums.Levels     m_levelId;
    /// <summary>
    /// Holds one flag per difficulty mode, indexed by the mode's integer value. Noof is the array
    /// length, not a valid index.
    /// </summary>
    public bool[]           m_completedInDifficulty = new bool[(int)Enums.DifficultyModes.Noof];
    
    //---------------------------------------------
    public bool GetCompletedInDifficulty(Enums.DifficultyModes mode)
    {
        // Noof is rejected here because it equals the array length.
        if (mode == Enums.DifficultyModes.Noof)
        {
            return false;
        }

        return m_completedInDifficulty[(int)mode];
    }
    //---------------------------------------------
    public void SetCompletedInDifficulty(int index, bool completed)
    {
        // Indices outside the array are ignored without any error.
        if (index < 0 || index >= m_completedInDifficulty.Length)
        {
            return;
        }
        m_completedInDifficulty[index] = completed;
    }
    //---------------------------------------------
    public void SetCompletedInDifficulty(Enums.DifficultyModes mode, bool completed)
    {
        if (mode == Enums.DifficultyModes.Noof)
        {
            return;
        }

        m_completedInDifficulty[(int)mode] = completed;
    }
    //---------------------------------------------
    public bool HasBeenCompletedForTheFirstTime()
    {
        // Returns true if any difficulty flag is set, and false when every flag is false.
        foreach (bool completed in m_completedInDifficulty)
        {
            if (completed)
            {
                return true;
            }
        }

        return false;
    }
}
