using UnityEngine;

public static class LACops_ExtensionMethods
{
    //Extension method as a proper example
    static public TType GetComponentInChildrenIncludeInactive<TType>(this GameObject objRoot) where TType : Component
    {
        TType compFound = objRoot.GetComponent<TType>();

        if (null == compFound)
        {
            Transform objRootTrans = objRoot.transform;
            for (int iChildIndex = 0, numChildren = objRootTrans.childCount; iChildIndex < numChildren; ++iChildIndex)
            {
                compFound = objRoot.transform.GetChild(iChildIndex).gameObject.GetComponentInChildrenIncludeInactive<TType>();  //Recursive call
                if (null != compFound)
                {
                    break;
                }
            }
        }

        return compFound;
    }
}
