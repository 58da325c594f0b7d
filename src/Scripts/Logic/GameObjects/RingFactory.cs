/*
 * Builds ring game objects from randomly rolled configurations. CreateRingObject reads the static
 * RingCount and picks a difficulty tier from GameManager.Instance.Difficulties. GetRingConfig then
 * rolls the ring type, vertical offset and rotation, copies the scale, and stores the config in a
 * two-slot history. GetRingByConfig loads the matching prefab through ResLoad and places it. Every
 * ring it builds takes the current RingCount as its id and then raises it, so the count both
 * numbers rings and drives difficulty. GetLastRing rebuilds a ring from the older of the cached
 * configs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using Scripts.Core.Resource;

namespace Scripts.Logic.GameObjects
{
    public class RingFactory
    {
        #region 初始化
        /// <summary>
        /// Counts every ring GetRingByConfig builds, including rebuilds made by GetLastRing; each
        /// ring's RingId is the value before the increment.
        /// </summary>
        public static int RingCount=0;
        /// <summary>
        /// GetRingTypeByDifficulty only yields Normal, Moving, Rotation, FalseRing or ChangeRing.
        /// </summary>
        public enum RingType
        {
            Normal,
            Moving,
            ShakeScale,
            Rotation,
            FalseRing,
            ChangeRing,
            FadeRing
        }
       public enum Zone
        {
            Center,
            Border
        }
        /// <summary>
        /// One ring's settings: _offsetY is added to the spawn y, _scale sets only the x scale, and
        /// _lineRotation is read only for Moving and ChangeRing rings.
        /// </summary>
        public class RingConfig
        {
            public float _offsetY;
            public float _rotation=0;
            public float _lineRotation=0;
            public float _scale=1f;
            public RingType _ringType;

        }
        private static RingFactory _instance=null;
        private RingFactory() { }
        /// <summary>
        /// Creates the single factory lazily on first access; the constructor is private.
        /// </summary>
        public static RingFactory Instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = new RingFactory();
                }
                return _instance;
            }
        }
        private int _nextRingId = 0;
        #endregion

        /// <summary>
        /// 创建圆环
        /// </summary>
        public RingBase CreateRingObject(Vector3 position)
        {
            // Difficulty follows the static count, so it depends on how many rings have been built
            // so far.
            RingConfig config = GetRingConfig(RingCount);
            return GetRingByConfig(config, position);
        }

        #region 难度计算
        /// <summary>
        /// 根据空环数判断难度
        /// </summary>
        public Difficulty GetDifficultyByRingCount(int ringCount)
        {
            // Tiers are scanned in list order and the first whose ringCount threshold is at least
            // the argument wins. With thresholds 10, 30 and 60, a count of 25 picks the second
            // tier. Past the last threshold the last tier is returned. An empty list makes the
            // final index -1, and the indexer throws.
            List<Difficulty> difficulties = GameManager.Instance.Difficulties;
            for (int i = 0; i < difficulties.Count; i++)
            {
                if (ringCount <= difficulties[i].ringCount)
                {
                    return difficulties[i];
                }
            }
            Debug.LogWarning(difficulties.Count);
            Debug.LogWarning(ringCount);
            return difficulties[difficulties.Count - 1];
        }

        /// <summary>
        /// The y band for Normal, Rotation and FalseRing rings is -1.8 to 2.3, so its centre is
        /// 0.25 and its half-range is 2.05. For Moving, ShakeScale and ChangeRing rings the band is
        /// -1.5 to 1.9, with centre 0.2 and half-range 1.7.
        /// </summary>
        private static float  CENTER_LINE = 8f;
        private static float  BOARDER_LINE = 16f;
        private static float NORMAL_HIGH = 2.3f;
        private static float NORMAL_LOW = -1.8f;
        private static float MOVING_HIGH = 1.9f;
        private static float MOVING_LOW = -1.5f;
        private static int OFFSET_MAX= 10;

        /// <summary>
        /// 根据难度计算掉落圆环的类型
        /// </summary>
        public RingType GetRingTypeByDifficulty(Difficulty difficulty)
        {
            // Each check draws a fresh roll of 0 to 100, so the chances chain. With normalPossible
            // 50 and movingPossible 50, Normal wins on rolls 0 to 49 (50 of 101). Moving wins
            // about 51/101 × 50/101, roughly 25%. If every check fails, Normal is returned.
            int random = 0;
            random = RandomPossible(random);
            if (random < difficulty.normalPossible)
            {
                return RingType.Normal;
            }
            random = RandomPossible(random);
            if(random<difficulty.movingPossible)
            {
                return RingType.Moving;
            }
            random = RandomPossible(random);
            if (random < difficulty.rotationPossible)
            {
                return RingType.Rotation;
            }
            random = RandomPossible(random);
            if (random < difficulty.falsePossible)
            {
                return RingType.FalseRing;
            }
            random = RandomPossible(random);
            if (random < difficulty.changePossible)
            {
                return RingType.ChangeRing;
            }
            return RingType.Normal;

        }
        /// <summary>
        /// Ignores its argument and returns an integer from 0 to 100 inclusive, because the int
        /// overload of Range excludes its upper bound.
        /// </summary>
        public int RandomPossible(int random)
        {
            random = UnityEngine.Random.Range(0, 101);
            return random;
        }

        /// <summary>
        /// 根据困难程度和圆环种类获得y的偏移
        /// </summary>
        public float GetOffsetByDifficulty(Difficulty difficulty, RingType type)
        {
            // Rolls 0 to offsetY inclusive and divides by OFFSET_MAX, giving a ratio of the
            // half-range. With offsetY 10 the ratio spans 0 to 1. Values above 10 push the ring
            // past the HIGH/LOW bounds.
            int randomNum = UnityEngine.Random.Range(0, difficulty.offsetY+1);
            float result=(float)randomNum/(float)OFFSET_MAX;
            // A roll of 0 or 1 flips the sign with even odds. Example: offsetY 5, roll 3, sign 0
            // gives -0.3, so a Normal ring sits at 0.25 + 2.05 × -0.3 = -0.365.
            int sign = UnityEngine.Random.Range(0, 2);//随机决定正负
            if (sign == 0) 
            {
                result *= -1f;
            }
            float offsetY = 0f;
            // FadeRing matches neither branch and keeps an offset of 0.
            if(type==RingType.Normal|| type==RingType.Rotation|| type == RingType.FalseRing)
            {
                float middle = (NORMAL_HIGH + NORMAL_LOW) / 2;
                float newOffset = NORMAL_HIGH - middle;
                offsetY= middle + newOffset * result;
            }
            else if(type==RingType.Moving || type== RingType.ShakeScale || type==RingType.ChangeRing)
            {
                float middle = (MOVING_HIGH + MOVING_LOW) / 2;
                float newOffset= MOVING_HIGH - middle;
                offsetY= middle+newOffset*result;
            }
            return  offsetY;
        }

        #endregion
        /// <summary>
        /// 依赖于ringcount和当前的难度产出当前环的配置
        /// </summary> 
        public RingConfig GetRingConfig(int ringCount)
        {
            // Each call also pushes the result into the cache, so calling this without building a
            // ring still shifts the history GetLastRing reads.
            RingConfig config = new RingConfig();
            Difficulty difficulty = GetDifficultyByRingCount(ringCount);
            config._ringType = GetRingTypeByDifficulty(difficulty);
            config._offsetY = GetOffsetByDifficulty(difficulty, config._ringType);
            config._rotation= GetRotationInRange(difficulty.lowAngle, difficulty.highAngle);
            // The line starts at the same angle as the ring.
            config._lineRotation = config._rotation;
            config._scale = difficulty.scale;
            CacheRingConfig(config);
            return config;
        }

        /// <summary>
        /// Holds the two most recent configs, with the oldest at index 0.
        /// </summary>
        private List<RingConfig> _cachedRingConfigs = new List<RingConfig>();

        private static RingConfig _lastRingConfig;

        public void CacheRingConfig(RingConfig config)
        {
            // The first two configs are appended. After that the older one is dropped, so caching
            // A, B, C leaves [B, C].
            if (_cachedRingConfigs.Count < 2)
            {
                _cachedRingConfigs.Add(config);
            }
            else
            {
                _cachedRingConfigs[0] = _cachedRingConfigs[1];
                _cachedRingConfigs[1] = config;
            }
        }

        /// <summary>
        /// Each case instantiates its prefab by path, scales only x, assigns the next RingId and
        /// places the ring at the given position raised by _offsetY. An unknown type returns null
        /// without touching RingCount.
        /// </summary>
        public static RingBase GetRingByConfig(RingConfig config, Vector3 position)
        {
            switch(config._ringType)
            {
                case RingType.Normal:
                    NormalRing normalRing = ResLoad.Get("prefab/Rings/ring").GetGameObject().GetComponent<NormalRing>();
                    normalRing.transform.localScale = new Vector3(config._scale, 1, 1);
                    normalRing.RingId = RingCount++;
                    normalRing._rotationRing = config._rotation;
                    normalRing.transform.position = new Vector3(position.x, position.y + config._offsetY, position.z);
                    return normalRing;
                case RingType.Moving:
                    MovingRing movingRing = ResLoad.Get("prefab/Rings/movingRing").GetGameObject().GetComponent<MovingRing>();
                    movingRing.transform.localScale = new Vector3(config._scale, 1, 1);
                    movingRing.RingId = RingCount++;
                    movingRing._rotationRing = config._rotation;
                    movingRing._rotationLine = config._lineRotation;
                    movingRing.transform.position = new Vector3(position.x, position.y + config._offsetY, position.z);
                    return movingRing;
                case RingType.ShakeScale:
                    ShakeScaleRing shakeScaleRing = ResLoad.Get("prefab/Rings/shakeScaleRing").GetGameObject().GetComponent<ShakeScaleRing>();
                    shakeScaleRing.transform.localScale = new Vector3(config._scale, 1, 1);
                    shakeScaleRing.transform.position = new Vector3(
                        shakeScaleRing.transform.position.x,
                        shakeScaleRing.transform.position.y + config._offsetY,
                        shakeScaleRing.transform.position.z
                    );
                    shakeScaleRing.RingId = RingCount++;
                    shakeScaleRing._rotationRing = config._rotation;
                    shakeScaleRing.transform.position = new Vector3(position.x, position.y + config._offsetY, position.z);
                    return shakeScaleRing;
                case RingType.Rotation:
                    RotationRing rotationRing = ResLoad.Get("prefab/Rings/rotationRing").GetGameObject().GetComponent<RotationRing>();
                    rotationRing.transform.localScale = new Vector3(config._scale, 1, 1);
                    rotationRing.RingId = RingCount++;
                    rotationRing._rotationRing = config._rotation;
                    rotationRing.transform.position = new Vector3(position.x, position.y + config._offsetY, position.z);
                    return rotationRing;
                case RingType.FalseRing:
                    FalseRing falseRing = ResLoad.Get("prefab/Rings/falseRing").GetGameObject().GetComponent<FalseRing>();
                    falseRing.transform.localScale = new Vector3(config._scale, 1, 1);
                    falseRing.RingId = RingCount++;
                    falseRing._rotationRing = config._rotation;
                    falseRing.transform.position = new Vector3(position.x, position.y + config._offsetY, position.z);
                    return falseRing;
                case RingType.ChangeRing:
                    ChangeRing changeRing= ResLoad.Get("prefab/Rings/changeRing").GetGameObject().GetComponent<ChangeRing>();
                    changeRing.transform.localScale = new Vector3(config._scale, 1, 1);
                    changeRing.RingId = RingCount++;
                    // Only the ring angle is clamped to ±10; the line keeps the full value. A
                    // rotation of 25 gives a ring at 10 and a line at 25.
                    changeRing._rotationRing =Mathf.Clamp( config._rotation, -10, 10);
                    changeRing._rotationLine = config._lineRotation;
                    changeRing.transform.position = new Vector3(position.x, position.y + config._offsetY, position.z);
                    return changeRing;
                case RingType.FadeRing:
                    FadeRing fadeRing = ResLoad.Get("prefab/Rings/FadeRing").GetGameObject().GetComponent<FadeRing>();
                    fadeRing.transform.localScale = new Vector3(config._scale, 1, 1);
                    fadeRing.RingId = RingCount++;
                    fadeRing._rotationRing = config._rotation;
                    fadeRing.transform.position = new Vector3(position.x, position.y + config._offsetY, position.z);
                    return fadeRing;
                default:
                    return null;
            }
        }

        /// <summary>
        /// With two cached configs this rebuilds the older one; with one it rebuilds that one. The
        /// rebuilt ring gets a new RingId and advances RingCount. It returns null before anything
        /// has been cached.
        /// </summary>
        public RingBase GetLastRing(Vector3 positon)
        {

            if (_cachedRingConfigs.Count > 0)
            {
                return GetRingByConfig(_cachedRingConfigs[0], positon);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 根据难度获得对应范围的角度
        /// </summary>
        public int GetRotationInRange(int min, int max)
        {
            if (min >= max)
            {
                return 0;
            }
            return UnityEngine.Random.Range(0, max - min) + min;
        }
    }
}
