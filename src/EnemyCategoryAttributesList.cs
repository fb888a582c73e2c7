/*
 * Holds one attribute level per enemy category and finds levels by category. The constructor fills
 * the list from the category enum. GetCategoryAttribute serves both outside callers and the
 * constructor, which uses it to find categories that still lack an entry.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class EnemyCategoryAttributesList
{
    #region - Constructors and Destructors -

    public EnemyCategoryAttributesList()
    {
        // Field initializers run before this body, so a newly constructed list is empty and gets
        // one level per category value, in enum order.
        if (m_categoryAttributes.Count == 0)
        {
            foreach (Enums.EnemyCategories category
                in Enum.GetValues(typeof(Enums.EnemyCategories)))
            {
                EnemyAttributesLevel newLevel = new EnemyAttributesLevel();
                newLevel.SetCategory(category);
                m_categoryAttributes.Add(newLevel);
            }
        }
        else if (m_categoryAttributes.Count < Enum.GetValues(typeof(Enums.EnemyCategories)).Length)
        {
            // Only categories with no matching entry are added; existing entries are left as they
            // are.
            foreach (Enums.EnemyCategories category
                in Enum.GetValues(typeof(Enums.EnemyCategories)))
            {
                EnemyAttributesLevel newLevel = GetCategoryAttribute(category);
                if (newLevel == null)
                {
                    newLevel = new EnemyAttributesLevel();
                    newLevel.SetCategory(category);
                    m_categoryAttributes.Add(newLevel);
                }
            }
        }
    }

    #endregion // Constructors and Destructors

    #region - Attributes -

    public List<EnemyAttributesLevel> m_categoryAttributes = new List<EnemyAttributesLevel>();

    #endregion // Attributes

    #region - Public Methods -

    public EnemyAttributesLevel GetCategoryAttribute(Enums.EnemyCategories category)
    {
        // Linear scan: null entries are skipped, the first match wins, and null comes back when no
        // entry has the category.
        foreach (EnemyAttributesLevel level in m_categoryAttributes)
        {
            if (level == null)
                continue;

            if (level.m_category == category)
                return level;
        }

        return null;
    }

    #endregion // Public Methods
}
