/*
 * Per-stage settings plus one block of rubber-band floats shared by all stages; each stage entry
 * carries an order, goal, six group probabilities, three frame intervals, a relax index and an
 * enemy name.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class LevelDatas
{
    public List<LevelDataObj> LevelDataList = new List<LevelDataObj>();
    public RubberBandDataObj  RubberBandData = new RubberBandDataObj();

    [Serializable]
    public class LevelDataObj
    {
        /// <summary>
        /// A new entry defaults to stage 1 with a goal of 10, putting 100 on the easy group and 0
        /// on the other five.
        /// </summary>
        public int   StageOrder       = 1;
        public int   Goal             = 10;
        public float GroupEasyProb    = 100;
        public float GroupNormalProb  = 0;
        public float GroupMiddleProb  = 0;
        public float GroupHardProb    = 0;
        public float GroupExpertProb  = 0;
        public float GroupExtremeProb = 0;

        public float    EnemySideFrameInterval    = 0;
        public float    MiddleFrameInterval       = 0;
        public float    PlayerSideFrameInterval   = 0;
        public int      RelaxIndex                = 0;
        public string   EnemyName                 = string.Empty;
    }

    [Serializable]
    public class RubberBandDataObj
    {
        public float TooHardThresHold;
        public float TooHardSlope;
        public float TooHardUpperBound;
    }
}
