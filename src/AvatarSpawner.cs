/*
 * On start, asks the shop manager singleton to clone the user object, passing this object's
 * transform.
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


public class AvatarSpawner : MonoBehaviour 
{
    void Start()
    {
        Singleton<ShopManager>.Instance.CloneUserObject(transform);
    }
}
