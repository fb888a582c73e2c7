/*
 * Builds a text report on every furniture destructible prefab loaded from the Resources folder
 * Destructibles/Furniture when the component starts. Each prefab is instantiated so that its
 * DestructibleMeshSwap can be read from the children. The report lists the name, the type ID,
 * whether any mesh has an Animator, each material type once in first-seen order across all stages,
 * and the summed mesh health, with a dashed separator after each entry. The whole report is then
 * written to a fixed file path on disk.
 */
using UnityEngine;
using System.Text;
using System.IO;

public class GatherDestructiblesInfo : MonoBehaviour 
{
    

    private void Start()
    {
        StringBuilder printString = new StringBuilder();

        GameObject[] destructibles = Resources.LoadAll<GameObject>("Destructibles/Furniture");
        foreach (GameObject it in destructibles)
        {
            // Instances are left in the scene; prefabs whose instance has no script in its
            // children are logged and skipped.
            GameObject go = (GameObject)Instantiate(it);
            if (go == null)
            {
                continue;
            }

            DestructibleMeshSwap script = go.GetComponentInChildren<DestructibleMeshSwap>();
            if (script == null)
            {
                Debug.Log("FAILED TO FIND SCRIPT - " + it.name);
                continue;
            }

            StringBuilder data = new StringBuilder();
            data.AppendLine(script.name);
            data.AppendLine("ID: " + script.m_destructubleType.ToString());
            bool hasAnimation = false;
            float totalHealth = 0f;
            // TOTAL HEALTH sums every mesh; ANIMATION is true if any mesh has an Animator.
            foreach (DestructibleMeshInfo mesh in script.m_meshes)
            {
                totalHealth += mesh.m_health;
                Animator animString = mesh.GetAnimator();
                if(animString == null)
                {
                    continue;
                }
                hasAnimation = true;
            }

            data.AppendLine("ANIMATION - " + hasAnimation.ToString().ToUpper());
            data.AppendLine("MATERIALS");

            // The list only suppresses repeats, so a material used in several stages is printed
            // once.
            System.Collections.Generic.List<Enums.MaterialType> materialTypeList = new System.Collections.Generic.List<Enums.MaterialType>();
            foreach (DestructibleEffectStage row in script.m_materialTypesPerStage)
            {
                foreach (Enums.MaterialType enumsType in row.m_materials)
                {
                    if (!materialTypeList.Contains(enumsType))
                    {
                        materialTypeList.Add(enumsType);
                        data.AppendLine(enumsType.ToString());
                    }
                }
            }

            data.AppendLine("TOTAL HEALTH " + totalHealth);

            printString.AppendLine(data.ToString());
            printString.AppendLine("------------------------------------------");
        }

        // Overwrites the file on each run with the full report.
        File.WriteAllText("C:\\LACOPS_DEBUG.txt", printString.ToString());
    }
}
