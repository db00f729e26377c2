/*
 * Registers this object's transform with the scene manager under its index when it starts.
 */
using UnityEngine;
using CyvaNor.Misc;
using CyvaNor.UI;
using CyvaNor.Declarations;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Resource;
using CyvaNor.Pattern;
using CyvaNor.Msgnal;


public class SpawnPoint : MonoBehaviour 
{
    /// <summary>
    /// Key for the registration, set in the inspector; uniqueness is not checked here.
    /// </summary>
    public int index;
    void Start()
    {
        Manager<SceneManager>.instance.AddSpawnPoint(index, transform);
    }
}
