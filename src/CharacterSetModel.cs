using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

//holds a collection of different variations of the same model
[System.Serializable]
public class CharacterSetVariationModel
{
    public string baseSetName;
    public List<CharacterSetModel> variations;    //each index represents a variation of the model (E.g. normal, blue, red)

    /// <summary>
    /// Every entry needs a non-null ID, since ID.Equals is called on each one. Returns null when
    /// nothing matches.
    /// </summary>
    public CharacterSetModel getCharacterSetModel(string id)    //gets the characterset model with the given id
    {
        return variations.Find(x => x.ID.Equals(id));
    }

    public bool HasSetModel(string id)
    {
        return variations.Exists(x => x.ID.Equals(id));
    }

    /// <summary>
    /// Entries with no gameObject keep their previous baseGameObjectName.
    /// </summary>
    [ButtonGroup]
    public void SetObjectsName()
    {
        //sets the name of the gameobject
        for (int i = 0; i < variations.Count; i++)
        {
            if (variations[i].gameObject != null)
            {
                variations[i].baseGameObjectName = variations[i].gameObject.name;
            }
        }
    }
    
    [ButtonGroup]

    public void ClearGameObject()                           //nullifies the gameobject. Make sure to press "SetObjectsName" first before pressing this
    {                                                       //resets game reference for purpose of unity version upgrade
        for (int i = 0; i < variations.Count; i++)
        {
            variations[i].gameObject = null;
        }
    }
}

[System.Serializable]
public class CharacterSetModel
{
    public string ID;
    public Sprite iconImage_s;
    public Sprite iconImage_L;
    public GameObject gameObject;   //holds reference to characterset model
    public string baseGameObjectName;   //base name of the gameobject, since we don't need the "(clone)" string

}
