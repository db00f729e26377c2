/*
 * Declares serializable data containers for the game's settings. GameSystemData holds round and
 * level limits and tuning values for movement, aiming, hit gauges and dodging, each with a default
 * that a serialized copy can override. ConfigData says whether play is local, gives a server
 * address and carries the user and rival data.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using CyvaNor.Declarations;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Declarations.ClassDefine;
using CyvaNor.Pattern;
using CyvaNor.Misc;
using CyvaNor.Resource;

namespace CyvaNor.Declarations
{
    namespace ClassDefine
    {
        [Serializable]
        public sealed class GameSystemData
        {
            public int maxBattleRoundCount = 3;
            public int maxCharLevelCount = 30;

            public float atkReadyTransitionDist = 60;
            public float sprintTranslateSpeed = 7;
            public float baseMoveSpeedRate = 36;
            public float spurSpeedPerfectRate = 8;
            public float spurSpeedGoodRate = 4;
            public float boostSpeedPerfectRate = 8;
            public float boostSpeedGoodRate = 4;

            public float aimTransitionDist = 85;
            /// <summary>
            /// Each grade has a max/min pair; with the defaults the ranges do not overlap: Perfect
            /// 100–110, Good 60–80, Bad 30–50.
            /// </summary>
            public float aimRangeMaxPerfectRate = 110;
            public float aimRangeMinPerfectRate = 100;
            public float aimRangeMaxGoodRate = 80;
            public float aimRangeMinGoodRate = 60;
            public float aimRangeMaxBadRate = 50;
            public float aimRangeMinBadRate = 30;
            public int aimRangePerfectPixel = 3;
            public int aimRangeNormalPixel = 30;

            public float hitGuageMissRate = 100;
            public float hitGuageGoodRate = 50;
            public float hitGuagePerfectRate = 10;
            /// <summary>
            /// Defaults to 1.5.
            /// </summary>
            public float critical2DamageRate = 1.5f;

            public float atkDodgeMaxLimitDist = 2;
            public float weakPointDisappearaDist = 10;
        }
        
        [Serializable]
        public sealed class ConfigData
        {
            /// <summary>
            /// The local flag and serverIP are stored side by side; nothing here ties one to the
            /// other.
            /// </summary>
            public bool local;
            public string serverIP;
            public UserData user;
            public UserData rival;
        }
    }
}
