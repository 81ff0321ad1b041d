using UnityEngine;

/// <summary>
/// Inspector list of the properties this object has, e.g. a saw on a car is a Blade.
/// </summary>
public class PropertyList : MonoBehaviour
{
    public GameObjectProperties[] properties;

    public bool HasProperty(GameObjectProperties property)
    {
        if (properties == null)
        {
            return false;
        }

        for (int i = 0; i < properties.Length; i++)
        {
            if (properties[i] == property)
            {
                return true;
            }
        }
        return false;
    }
}
