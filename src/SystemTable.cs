/*
 * Loads global tuning values from an XML text asset. Only the record under key 1 is used, exposed
 * through Data. The rate helpers map a grade enum to table fields: Bad boost and spur grades give
 * 0, and aim damage rates are drawn at random between a grade's min and max and converted from
 * percent. The helpers read Data without a null check, so they need a loaded table that contains
 * key 1.
 */
using CyvaNor.Declarations;
using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Helper;
using CyvaNor.Pattern;
using System;
using UnityEngine;

public class SystemTable : Singleton<SystemTable>
{
    public SerializableDictionary<int, GameSystemData> systemDatas = null;

    public GameSystemData Data
    {
        get
        {
            // Returns null when record 1 is absent; the rate helpers below then throw on that
            // null.
            if (!systemDatas.ContainsKey(1))
                return null;
            
            return systemDatas[1];
        }
    }

    public void Initialize()
    {
    }

    public void Terminate()
    {
        systemDatas.Clear();
        systemDatas = null;
    }

    public bool Deserialize()
    {
        TextAsset textAsset = Resources.Load("docs/tables/share/GameSystemData", typeof(TextAsset)) as TextAsset;
        if (null == textAsset) return false;

        XmlHelpers.DeserializeObject<SerializableDictionary<int, GameSystemData>>(textAsset.text, ref systemDatas);

        // Fails both when the asset is missing and when deserialization leaves the table null.
        if (null == systemDatas) return false;
        
        return true;
    }

    public float GetBoostToMoveSpeedRate(BoosterType type)
    {
        float rate = 0.0f;
        switch (type)
        {
            // Bad, and any grade not listed, keeps a rate of 0.
            case BoosterType.Bad: break;
            case BoosterType.Good: rate = Data.boostSpeedGoodRate; break;
            case BoosterType.Perfect: rate = Data.boostSpeedPerfectRate; break;
        }
        return rate;
    }

    public float GetSpurToMoveSpeedRate(SpurType type)
    {
        float rate = 0.0f;
        switch (type)
        {
            case SpurType.Bad: break;
            case SpurType.Good: rate = Data.spurSpeedGoodRate; break;
            case SpurType.Perfect: rate = Data.spurSpeedPerfectRate; break;
        }
        return rate;
    }

    public float GetAimRangeDamageRate(AimRangeType type)
    {
        float rate = 0.0f;
        switch (type)
        {
            // Unity's float Random.Range includes both ends. Dividing by 100 turns percent into a
            // fraction; for example, a 80..120 range yields 0.8..1.2.
            case AimRangeType.Bad: rate = UnityEngine.Random.Range(Data.aimRangeMinBadRate, Data.aimRangeMaxBadRate); break;
            case AimRangeType.Normal: rate = UnityEngine.Random.Range(Data.aimRangeMinGoodRate, Data.aimRangeMaxGoodRate); break;
            case AimRangeType.Perfect: rate = UnityEngine.Random.Range(Data.aimRangeMinPerfectRate, Data.aimRangeMaxPerfectRate); break;
        }
        return rate * 0.01f;
    }

    public float GetAimZoomCriticalRate(AimZoomState state)
    {
        // Always yields 0, whatever the state.
        float rate = 0.0f;
        return rate * 0.01f;
    }
}
