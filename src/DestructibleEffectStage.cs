/*
 * Serializable list of the material types used by one destructible stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DestructibleEffectStage
{
    public List<Enums.MaterialType> m_materials;
}
