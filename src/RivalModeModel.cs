/*
 * Supplies the round plan for the rival and endless modes. Init parses two embedded JSON tables
 * into per-stage weights (LevelDatas) and a lookup from group name to allowed variations
 * (GroupDatasDic); the constructor fills fixed rival display and dialogue data. LoadLevelProb or
 * Endless_MakeBallList then fills CurLevelGroupSequence with group names and sets Goal and the
 * three frame intervals. Each round, a GetRoundDataAndDelete call draws a random name, moves it to
 * UsedGroupSequence, and chains curRoundData into nextRounData through BallData. Init has to run
 * before any plan is built or drawn, because both steps read what it parses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every piece of mutable state lives on this one component. The Level_ and Endless_ methods share
/// the same sequence lists, round fields, weights and Goal, so building a plan for one mode
/// replaces the plan of the other.
/// </summary>
public class RivalModeModel : MonoBehaviour
{
    /// <summary>
    /// Eighty stage rows in StageOrder order from 0 to 79, so a row's list index equals its
    /// StageOrder; LoadLevelProb clamps to Count - 1 on that basis. The six Group*Prob values are
    /// percent weights, read in Easy, Normal, Middle, Hard, Expert, Extreme order, and Expert is 0
    /// in every row. A nonzero RelaxIndex (stages 9, 16, 22, 28 and 41) replaces the weights with a
    /// single relax group. The frame intervals are copied to the public fields unchanged.
    /// </summary>
    string LevelDataJson = @"{""LevelDataList"":[
{""StageOrder"":""0"",""Goal"":""2"",""GroupEasyProb"":""100"",""GroupNormalProb"":""0"",""GroupMiddleProb"":""0"",""GroupHardProb"":""0"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""0"",""EnemySideFrameInterval"":""0.0638"",""MiddleFrameInterval"":""0.033"",""PlayerSideFrameInterval"":""0.065"",""RelaxIndex"":""0"",""EnemyName"":""小老弟""},
{""StageOrder"":""1"",""Goal"":""2"",""GroupEasyProb"":""50"",""GroupNormalProb"":""0"",""GroupMiddleProb"":""0"",""GroupHardProb"":""0"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""50"",""EnemySideFrameInterval"":""0.0638"",""MiddleFrameInterval"":""0.033"",""PlayerSideFrameInterval"":""0.0645"",""RelaxIndex"":""0"",""EnemyName"":""最好的朋友""},
{""StageOrder"":""2"",""Goal"":""4"",""GroupEasyProb"":""50"",""GroupNormalProb"":""50"",""GroupMiddleProb"":""0"",""GroupHardProb"":""0"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""0"",""EnemySideFrameInterval"":""0.0638"",""MiddleFrameInterval"":""0.033"",""PlayerSideFrameInterval"":""0.064"",""RelaxIndex"":""0"",""EnemyName"":""数学老师""},
{""StageOrder"":""3"",""Goal"":""3"",""GroupEasyProb"":""30"",""GroupNormalProb"":""40"",""GroupMiddleProb"":""30"",""GroupHardProb"":""0"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""0"",""EnemySideFrameInterval"":""0.0638"",""MiddleFrameInterval"":""0.0365"",""PlayerSideFrameInterval"":""0.063"",""RelaxIndex"":""0"",""EnemyName"":""保姆""},
{""StageOrder"":""4"",""Goal"":""3"",""GroupEasyProb"":""20"",""GroupNormalProb"":""40"",""GroupMiddleProb"":""0"",""GroupHardProb"":""0"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""40"",""EnemySideFrameInterval"":""0.0638"",""MiddleFrameInterval"":""0.033"",""PlayerSideFrameInterval"":""0.063"",""RelaxIndex"":""0"",""EnemyName"":""顶尖学生""},
{""StageOrder"":""5"",""Goal"":""4"",""GroupEasyProb"":""0"",""GroupNormalProb"":""0"",""GroupMiddleProb"":""0"",""GroupHardProb"":""0"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""100"",""EnemySideFrameInterval"":""0.0638"",""MiddleFrameInterval"":""0.033"",""PlayerSideFrameInterval"":""0.063"",""RelaxIndex"":""0"",""EnemyName"":""村中最强""},
{""StageOrder"":""6"",""Goal"":""4"",""GroupEasyProb"":""20"",""GroupNormalProb"":""30"",""GroupMiddleProb"":""20"",""GroupHardProb"":""10"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""20"",""EnemySideFrameInterval"":""0.0638"",""MiddleFrameInterval"":""0.033"",""PlayerSideFrameInterval"":""0.063"",""RelaxIndex"":""0"",""EnemyName"":""艺术家""},
{""StageOrder"":""7"",""Goal"":""5"",""GroupEasyProb"":""15"",""GroupNormalProb"":""25"",""GroupMiddleProb"":""20"",""GroupHardProb"":""15"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""25"",""EnemySideFrameInterval"":""0.053"",""MiddleFrameInterval"":""0.023"",""PlayerSideFrameInterval"":""0.063"",""RelaxIndex"":""0"",""EnemyName"":""专家学者""},
{""StageOrder"":""8"",""Goal"":""5"",""GroupEasyProb"":""20"",""GroupNormalProb"":""25"",""GroupMiddleProb"":""0"",""GroupHardProb"":""20"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""35"",""EnemySideFrameInterval"":""0.0618"",""MiddleFrameInterval"":""0.0338"",""PlayerSideFrameInterval"":""0.06"",""RelaxIndex"":""0"",""EnemyName"":""乡镇第一""},
{""StageOrder"":""9"",""Goal"":""3"",""GroupEasyProb"":""10"",""GroupNormalProb"":""0"",""GroupMiddleProb"":""25"",""GroupHardProb"":""25"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""40"",""EnemySideFrameInterval"":""0.0616"",""MiddleFrameInterval"":""0.0336"",""PlayerSideFrameInterval"":""0.06"",""RelaxIndex"":""2"",""EnemyName"":""城市第一""},
{""StageOrder"":""10"",""Goal"":""7"",""GroupEasyProb"":""0"",""GroupNormalProb"":""30"",""GroupMiddleProb"":""20"",""GroupHardProb"":""10"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""40"",""EnemySideFrameInterval"":""0.0614"",""MiddleFrameInterval"":""0.0334"",""PlayerSideFrameInterval"":""0.06"",""RelaxIndex"":""0"",""EnemyName"":""我的邻居""},
{""StageOrder"":""11"",""Goal"":""7"",""GroupEasyProb"":""20"",""GroupNormalProb"":""20"",""GroupMiddleProb"":""20"",""GroupHardProb"":""0"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""40"",""EnemySideFrameInterval"":""0.0552"",""MiddleFrameInterval"":""0.0305"",""PlayerSideFrameInterval"":""0.055"",""RelaxIndex"":""0"",""EnemyName"":""爸爸的老板""},
{""StageOrder"":""12"",""Goal"":""11"",""GroupEasyProb"":""20"",""GroupNormalProb"":""10"",""GroupMiddleProb"":""20"",""GroupHardProb"":""10"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""40"",""EnemySideFrameInterval"":""0.0577"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.055"",""RelaxIndex"":""0"",""EnemyName"":""国家冠军""},
{""StageOrder"":""13"",""Goal"":""8"",""GroupEasyProb"":""10"",""GroupNormalProb"":""20"",""GroupMiddleProb"":""10"",""GroupHardProb"":""10"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""40"",""EnemySideFrameInterval"":""0.0576"",""MiddleFrameInterval"":""0.0295"",""PlayerSideFrameInterval"":""0.055"",""RelaxIndex"":""0"",""EnemyName"":""加拿大第三""},
{""StageOrder"":""14"",""Goal"":""10"",""GroupEasyProb"":""20"",""GroupNormalProb"":""10"",""GroupMiddleProb"":""20"",""GroupHardProb"":""10"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""40"",""EnemySideFrameInterval"":""0.0575"",""MiddleFrameInterval"":""0.029"",""PlayerSideFrameInterval"":""0.055"",""RelaxIndex"":""0"",""EnemyName"":""香港第二""},
{""StageOrder"":""15"",""Goal"":""8"",""GroupEasyProb"":""20"",""GroupNormalProb"":""10"",""GroupMiddleProb"":""10"",""GroupHardProb"":""10"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""50"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.029"",""PlayerSideFrameInterval"":""0.055"",""RelaxIndex"":""0"",""EnemyName"":""澳大利亚第五""},
{""StageOrder"":""16"",""Goal"":""5"",""GroupEasyProb"":""20"",""GroupNormalProb"":""30"",""GroupMiddleProb"":""30"",""GroupHardProb"":""20"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""0"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.029"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""1"",""EnemyName"":""我的姐姐""},
{""StageOrder"":""17"",""Goal"":""8"",""GroupEasyProb"":""25"",""GroupNormalProb"":""0"",""GroupMiddleProb"":""55"",""GroupHardProb"":""20"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""0"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.029"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""日本第六""},
{""StageOrder"":""18"",""Goal"":""10"",""GroupEasyProb"":""20"",""GroupNormalProb"":""20"",""GroupMiddleProb"":""20"",""GroupHardProb"":""0"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""40"",""EnemySideFrameInterval"":""0.045"",""MiddleFrameInterval"":""0.028"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""瑞典第四""},
{""StageOrder"":""19"",""Goal"":""10"",""GroupEasyProb"":""30"",""GroupNormalProb"":""15"",""GroupMiddleProb"":""10"",""GroupHardProb"":""15"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""30"",""EnemySideFrameInterval"":""0.045"",""MiddleFrameInterval"":""0.028"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""德国第五""},
{""StageOrder"":""20"",""Goal"":""8"",""GroupEasyProb"":""20"",""GroupNormalProb"":""20"",""GroupMiddleProb"":""20"",""GroupHardProb"":""10"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""30"",""EnemySideFrameInterval"":""0.045"",""MiddleFrameInterval"":""0.028"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""希腊第三""},
{""StageOrder"":""21"",""Goal"":""8"",""GroupEasyProb"":""20"",""GroupNormalProb"":""40"",""GroupMiddleProb"":""0"",""GroupHardProb"":""0"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""40"",""EnemySideFrameInterval"":""0.045"",""MiddleFrameInterval"":""0.028"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""波兰第二""},
{""StageOrder"":""22"",""Goal"":""12"",""GroupEasyProb"":""20"",""GroupNormalProb"":""25"",""GroupMiddleProb"":""20"",""GroupHardProb"":""10"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""25"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""2"",""EnemyName"":""巴西第四""},
{""StageOrder"":""23"",""Goal"":""10"",""GroupEasyProb"":""20"",""GroupNormalProb"":""0"",""GroupMiddleProb"":""20"",""GroupHardProb"":""20"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""40"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""美国第五""},
{""StageOrder"":""24"",""Goal"":""8"",""GroupEasyProb"":""20"",""GroupNormalProb"":""10"",""GroupMiddleProb"":""20"",""GroupHardProb"":""10"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""40"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""罗马尼亚第三""},
{""StageOrder"":""25"",""Goal"":""8"",""GroupEasyProb"":""10"",""GroupNormalProb"":""10"",""GroupMiddleProb"":""30"",""GroupHardProb"":""20"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""30"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""我的祖母""},
{""StageOrder"":""26"",""Goal"":""12"",""GroupEasyProb"":""20"",""GroupNormalProb"":""15"",""GroupMiddleProb"":""20"",""GroupHardProb"":""15"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""30"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""美国第三""},
{""StageOrder"":""27"",""Goal"":""7"",""GroupEasyProb"":""10"",""GroupNormalProb"":""20"",""GroupMiddleProb"":""20"",""GroupHardProb"":""20"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""30"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.028"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""捷克第三""},
{""StageOrder"":""28"",""Goal"":""6"",""GroupEasyProb"":""15"",""GroupNormalProb"":""10"",""GroupMiddleProb"":""15"",""GroupHardProb"":""25"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""35"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.028"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""3"",""EnemyName"":""新加坡第二""},
{""StageOrder"":""29"",""Goal"":""13"",""GroupEasyProb"":""15"",""GroupNormalProb"":""20"",""GroupMiddleProb"":""10"",""GroupHardProb"":""25"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""30"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.028"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""韩国第四""},
{""StageOrder"":""30"",""Goal"":""9"",""GroupEasyProb"":""0"",""GroupNormalProb"":""0"",""GroupMiddleProb"":""0"",""GroupHardProb"":""0"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""100"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.028"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""法国第三""},
{""StageOrder"":""31"",""Goal"":""11"",""GroupEasyProb"":""20"",""GroupNormalProb"":""30"",""GroupMiddleProb"":""20"",""GroupHardProb"":""10"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""20"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""美国第二""},
{""StageOrder"":""32"",""Goal"":""8"",""GroupEasyProb"":""15"",""GroupNormalProb"":""25"",""GroupMiddleProb"":""20"",""GroupHardProb"":""15"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""25"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""俄罗斯第四""},
{""StageOrder"":""33"",""Goal"":""8"",""GroupEasyProb"":""20"",""GroupNormalProb"":""25"",""GroupMiddleProb"":""0"",""GroupHardProb"":""20"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""35"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""芬兰第一""},
{""StageOrder"":""34"",""Goal"":""10"",""GroupEasyProb"":""10"",""GroupNormalProb"":""0"",""GroupMiddleProb"":""25"",""GroupHardProb"":""25"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""40"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""我们的程序员""},
{""StageOrder"":""35"",""Goal"":""7"",""GroupEasyProb"":""0"",""GroupNormalProb"":""0"",""GroupMiddleProb"":""0"",""GroupHardProb"":""0"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""100"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""韩国第二""},
{""StageOrder"":""36"",""Goal"":""9"",""GroupEasyProb"":""20"",""GroupNormalProb"":""30"",""GroupMiddleProb"":""20"",""GroupHardProb"":""10"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""20"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""意大利第三""},
{""StageOrder"":""37"",""Goal"":""13"",""GroupEasyProb"":""15"",""GroupNormalProb"":""25"",""GroupMiddleProb"":""20"",""GroupHardProb"":""15"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""25"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""俄罗斯第三""},
{""StageOrder"":""38"",""Goal"":""5"",""GroupEasyProb"":""20"",""GroupNormalProb"":""25"",""GroupMiddleProb"":""0"",""GroupHardProb"":""20"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""35"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""德国第二""},
{""StageOrder"":""39"",""Goal"":""9"",""GroupEasyProb"":""10"",""GroupNormalProb"":""0"",""GroupMiddleProb"":""25"",""GroupHardProb"":""25"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""40"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""中国第五""},
{""StageOrder"":""40"",""Goal"":""9"",""GroupEasyProb"":""20"",""GroupNormalProb"":""20"",""GroupMiddleProb"":""0"",""GroupHardProb"":""40"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""20"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""意大利第二""},
{""StageOrder"":""41"",""Goal"":""5"",""GroupEasyProb"":""100"",""GroupNormalProb"":""0"",""GroupMiddleProb"":""0"",""GroupHardProb"":""0"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""0"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""4"",""EnemyName"":""德国第二""},
{""StageOrder"":""42"",""Goal"":""7"",""GroupEasyProb"":""10"",""GroupNormalProb"":""20"",""GroupMiddleProb"":""10"",""GroupHardProb"":""30"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""20"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""中国第四""},
{""StageOrder"":""43"",""Goal"":""7"",""GroupEasyProb"":""10"",""GroupNormalProb"":""10"",""GroupMiddleProb"":""20"",""GroupHardProb"":""30"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""30"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""德国第一""},
{""StageOrder"":""44"",""Goal"":""10"",""GroupEasyProb"":""0"",""GroupNormalProb"":""10"",""GroupMiddleProb"":""20"",""GroupHardProb"":""40"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""30"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""韩国第二""},
{""StageOrder"":""45"",""Goal"":""7"",""GroupEasyProb"":""10"",""GroupNormalProb"":""20"",""GroupMiddleProb"":""20"",""GroupHardProb"":""10"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""40"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""美国第一""},
{""StageOrder"":""46"",""Goal"":""17"",""GroupEasyProb"":""0"",""GroupNormalProb"":""20"",""GroupMiddleProb"":""20"",""GroupHardProb"":""20"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""40"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""中国第三""},
{""StageOrder"":""47"",""Goal"":""11"",""GroupEasyProb"":""0"",""GroupNormalProb"":""10"",""GroupMiddleProb"":""20"",""GroupHardProb"":""40"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""30"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""新加坡第一""},
{""StageOrder"":""48"",""Goal"":""19"",""GroupEasyProb"":""20"",""GroupNormalProb"":""20"",""GroupMiddleProb"":""10"",""GroupHardProb"":""20"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""30"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""中国第一""},
{""StageOrder"":""49"",""Goal"":""20"",""GroupEasyProb"":""10"",""GroupNormalProb"":""20"",""GroupMiddleProb"":""20"",""GroupHardProb"":""20"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""30"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""乒乓之王""},
{""StageOrder"":""50"",""Goal"":""8"",""GroupEasyProb"":""20"",""GroupNormalProb"":""10"",""GroupMiddleProb"":""10"",""GroupHardProb"":""10"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""50"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""51"",""Goal"":""10"",""GroupEasyProb"":""20"",""GroupNormalProb"":""30"",""GroupMiddleProb"":""30"",""GroupHardProb"":""20"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""0"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""52"",""Goal"":""5"",""GroupEasyProb"":""25"",""GroupNormalProb"":""0"",""GroupMiddleProb"":""55"",""GroupHardProb"":""20"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""0"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""53"",""Goal"":""6"",""GroupEasyProb"":""20"",""GroupNormalProb"":""20"",""GroupMiddleProb"":""20"",""GroupHardProb"":""0"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""40"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""54"",""Goal"":""12"",""GroupEasyProb"":""30"",""GroupNormalProb"":""15"",""GroupMiddleProb"":""10"",""GroupHardProb"":""15"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""30"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""55"",""Goal"":""9"",""GroupEasyProb"":""20"",""GroupNormalProb"":""20"",""GroupMiddleProb"":""20"",""GroupHardProb"":""10"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""30"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""56"",""Goal"":""11"",""GroupEasyProb"":""20"",""GroupNormalProb"":""40"",""GroupMiddleProb"":""0"",""GroupHardProb"":""0"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""40"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""57"",""Goal"":""13"",""GroupEasyProb"":""20"",""GroupNormalProb"":""25"",""GroupMiddleProb"":""20"",""GroupHardProb"":""10"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""25"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""58"",""Goal"":""8"",""GroupEasyProb"":""20"",""GroupNormalProb"":""0"",""GroupMiddleProb"":""20"",""GroupHardProb"":""20"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""40"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""59"",""Goal"":""10"",""GroupEasyProb"":""20"",""GroupNormalProb"":""10"",""GroupMiddleProb"":""20"",""GroupHardProb"":""10"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""40"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""60"",""Goal"":""7"",""GroupEasyProb"":""10"",""GroupNormalProb"":""10"",""GroupMiddleProb"":""30"",""GroupHardProb"":""20"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""30"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""61"",""Goal"":""10"",""GroupEasyProb"":""20"",""GroupNormalProb"":""15"",""GroupMiddleProb"":""20"",""GroupHardProb"":""15"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""30"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""62"",""Goal"":""13"",""GroupEasyProb"":""10"",""GroupNormalProb"":""20"",""GroupMiddleProb"":""20"",""GroupHardProb"":""20"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""30"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""63"",""Goal"":""9"",""GroupEasyProb"":""15"",""GroupNormalProb"":""10"",""GroupMiddleProb"":""15"",""GroupHardProb"":""25"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""35"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""64"",""Goal"":""12"",""GroupEasyProb"":""15"",""GroupNormalProb"":""20"",""GroupMiddleProb"":""10"",""GroupHardProb"":""25"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""30"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""65"",""Goal"":""18"",""GroupEasyProb"":""0"",""GroupNormalProb"":""0"",""GroupMiddleProb"":""0"",""GroupHardProb"":""0"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""100"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""66"",""Goal"":""7"",""GroupEasyProb"":""20"",""GroupNormalProb"":""30"",""GroupMiddleProb"":""20"",""GroupHardProb"":""10"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""20"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""67"",""Goal"":""12"",""GroupEasyProb"":""15"",""GroupNormalProb"":""25"",""GroupMiddleProb"":""20"",""GroupHardProb"":""15"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""25"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""68"",""Goal"":""17"",""GroupEasyProb"":""20"",""GroupNormalProb"":""25"",""GroupMiddleProb"":""0"",""GroupHardProb"":""20"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""35"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""69"",""Goal"":""19"",""GroupEasyProb"":""10"",""GroupNormalProb"":""0"",""GroupMiddleProb"":""25"",""GroupHardProb"":""25"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""40"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""70"",""Goal"":""7"",""GroupEasyProb"":""0"",""GroupNormalProb"":""0"",""GroupMiddleProb"":""0"",""GroupHardProb"":""0"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""100"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""71"",""Goal"":""17"",""GroupEasyProb"":""20"",""GroupNormalProb"":""30"",""GroupMiddleProb"":""20"",""GroupHardProb"":""10"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""20"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""72"",""Goal"":""11"",""GroupEasyProb"":""15"",""GroupNormalProb"":""25"",""GroupMiddleProb"":""20"",""GroupHardProb"":""15"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""25"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""73"",""Goal"":""19"",""GroupEasyProb"":""20"",""GroupNormalProb"":""25"",""GroupMiddleProb"":""0"",""GroupHardProb"":""20"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""35"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""74"",""Goal"":""20"",""GroupEasyProb"":""10"",""GroupNormalProb"":""0"",""GroupMiddleProb"":""25"",""GroupHardProb"":""25"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""40"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""75"",""Goal"":""7"",""GroupEasyProb"":""20"",""GroupNormalProb"":""20"",""GroupMiddleProb"":""0"",""GroupHardProb"":""40"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""20"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""76"",""Goal"":""17"",""GroupEasyProb"":""100"",""GroupNormalProb"":""0"",""GroupMiddleProb"":""0"",""GroupHardProb"":""0"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""0"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""77"",""Goal"":""11"",""GroupEasyProb"":""10"",""GroupNormalProb"":""20"",""GroupMiddleProb"":""10"",""GroupHardProb"":""30"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""20"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""78"",""Goal"":""19"",""GroupEasyProb"":""10"",""GroupNormalProb"":""10"",""GroupMiddleProb"":""20"",""GroupHardProb"":""30"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""30"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""},
{""StageOrder"":""79"",""Goal"":""20"",""GroupEasyProb"":""0"",""GroupNormalProb"":""10"",""GroupMiddleProb"":""20"",""GroupHardProb"":""40"",""GroupExpertProb"":""0"",""GroupExtremeProb"":""30"",""EnemySideFrameInterval"":""0.05"",""MiddleFrameInterval"":""0.03"",""PlayerSideFrameInterval"":""0.05"",""RelaxIndex"":""0"",""EnemyName"":""""}
],


""RubberBandData"":{""TooHardThresHold"":"""",""TooHardSlope"":"""",""TooHardUpperBound"":""""}}";
    /// <summary>
    /// Ten groups keyed by GroupName. The names must match the string literals in LoadLevelProb and
    /// Endless_MakeBallList exactly, or the GroupDatasDic lookups during a draw throw
    /// KeyNotFoundException. Init casts each index list to the FirstVariation or SecondVariation
    /// enum, and a draw picks one entry of each list uniformly, so Group_Extreme has three equally
    /// likely first variations.
    /// </summary>
    string GroupDataJson = @"{""GroupJsonLists"":[
{""GroupName"":""Group_Easy"",""FirstVariationIndexs"":[1],""SecondVariationIndexs"":[1]},
{""GroupName"":""Group_Normal"",""FirstVariationIndexs"":[2,3],""SecondVariationIndexs"":[1]},
{""GroupName"":""Group_Middle"",""FirstVariationIndexs"":[4],""SecondVariationIndexs"":[1]},
{""GroupName"":""Group_Hard"",""FirstVariationIndexs"":[1,3],""SecondVariationIndexs"":[2]},
{""GroupName"":""Group_Expert"",""FirstVariationIndexs"":[1],""SecondVariationIndexs"":[5]},
{""GroupName"":""Group_Extreme"",""FirstVariationIndexs"":[2,3,4],""SecondVariationIndexs"":[3]},
{""GroupName"":""Group_Relax1"",""FirstVariationIndexs"":[2],""SecondVariationIndexs"":[1]},
{""GroupName"":""Group_Relax2"",""FirstVariationIndexs"":[1],""SecondVariationIndexs"":[1]},
{""GroupName"":""Group_Relax3"",""FirstVariationIndexs"":[3],""SecondVariationIndexs"":[1]},
{""GroupName"":""Group_Relax4"",""FirstVariationIndexs"":[1],""SecondVariationIndexs"":[2]}
]}";
    /// <summary>
    /// Target of FromJsonOverwrite in Init; only its GroupJsonLists is read afterwards, to build
    /// GroupDatasDic.
    /// </summary>
    GroupJson GroupJson = new GroupJson();

    /// <summary>
    /// Maps a group name to its allowed variations. It stays empty until Init runs, and every draw
    /// indexes it with a name taken from CurLevelGroupSequence.
    /// </summary>
    Dictionary<string, GroupData> GroupDatasDic = new Dictionary<string, GroupData>();

    /// <summary>
    /// Percent weights of the current plan. LoadLevelProb or Endless_MakeBallList replaces the
    /// 100/0 defaults before any list is built from them.
    /// </summary>
    float groupEasyProb = 100;
    float groupNormalProb;
    float groupMiddleProb;
    float groupHardProb;
    float groupExpertProb;
    float groupExtremeProb;

    /// <summary>
    /// curRoundData is the round just handed out. nextRounData is the round after it, built one
    /// step ahead so that Level_GetNextRoundData and Endless_GetNextRoundData can return it before
    /// it is played.
    /// </summary>
    RoundData curRoundData = new RoundData();
    RoundData nextRounData = new RoundData();

    /// <summary>
    /// Seed for round 0: from the left, fast, with no speed effect. BallData only reads it, so it
    /// never changes, and Level_GetRoundDataNotDelete returns it as is for round 1.
    /// </summary>
    RoundData firstRoundData = new RoundData { IsFromLeft = true, MovementType = MovementType.Fast, SpeedType = SpeedType.Nothing };

    /// <summary>
    /// Per-stage timing, copied from the level row or set to 0.05/0.03/0.05 in endless mode. This
    /// class only stores these values and never reads them back.
    /// </summary>
    public float enemySideFrameInterval;
    public float middleFrameInterval;
    public float playerSideFrameInterval;

    /// <summary>
    /// Init fills this from LevelDataJson, and LoadLevelProb looks up rows in its LevelDataList.
    /// </summary>
    public LevelDatas LevelDatas = new LevelDatas();

    /// <summary>
    /// 關卡要用到的所有Group
    /// </summary>
    public List<string> CurLevelGroupSequence = new List<string>();
    /// <summary>
    /// 用過的Group
    /// </summary>
    public List<string> UsedGroupSequence = new List<string>();

    /// <summary>
    /// Row chosen by the most recent LoadLevelProb call.
    /// </summary>
    LevelDatas.LevelDataObj CurLevelData;

    /// <summary>
    /// Goal is a float so that the percent products keep their fraction until they are truncated.
    /// Both plan builders overwrite the 10 default. They end with Goal set to the sequence length
    /// plus one, except on relax stages, where the table's Goal is kept.
    /// </summary>
    float Goal = 10;

    /// <summary>
    /// In LoadLevelProb, relaxIndex values 1 to 4 select Group_Relax1 to Group_Relax4; 0 or any
    /// other value uses the weights.
    /// </summary>
    int relaxIndex;
    /// <summary>
    /// Last random stage picked by the remap in LoadLevelProb. It is left unchanged when the stage
    /// is used as given or shifted down.
    /// </summary>
    int RandomOrder;

    /// <summary>
    /// The constructor fills these. GetRivalData searches BridgeDataList and
    /// GetOGTournamentRivalName searches OGTournamentDataList.
    /// </summary>
    public List<BridgeData> BridgeDataList;
    public List<OGTournamentRivalName> OGTournamentDataList;
    public string[] RivalWinWord;
    public string[] BeggingWord;
    public float MiddleBiasPercentage;

    /// <summary>
    /// Builds the fixed rival tables in code rather than from JSON: 25 BridgeData entries with
    /// StageOrder 0 to 24, one for each value, six tournament names for StageOrder 10 to 15, and
    /// two pools of lines. GetRivalData's 0..24 guard matches exactly the range filled here.
    /// DialogPos has x = 96 in every entry; the other vectors differ per rival.
    /// </summary>
    public RivalModeModel()
    {
        System.Collections.Generic.List<BridgeData> rivals = new System.Collections.Generic.List<BridgeData>();
        // Entries are added in StageOrder order, but lookups use Find on StageOrder and do not
        // depend on that order.
        rivals.Add(new BridgeData {
            EnemyName = "小老弟",
            StageOrder = 0,
            SpriteIndex = 2,
            DialogPos = new Vector3(96f, 303.1f, 0f),
            NumberPos = new Vector3(-207, 184.2f),
            DefeatedTextPos = new Vector3(6.7f, -316f, 0f),
            BackTextInMenu = string.Empty,
            BackTextFontSize = 300,
            WordsWhenLose = "你赢了"});
        rivals.Add(new BridgeData {
            EnemyName = "我的祖母",
            StageOrder = 1,
            SpriteIndex = 1,
            DialogPos = new Vector3(96f, 205f, -10f),
            NumberPos = new Vector3(272f, 98.3f),
            DefeatedTextPos = new Vector3(-27f, -329f, 0f),
            BackTextInMenu = string.Empty,
            BackTextFontSize = 300,
            WordsWhenLose = "哦，你只是运气好罢了"});
        
        rivals.Add(new BridgeData {
            EnemyName = "顶尖学生",
            StageOrder = 2,
            SpriteIndex = 3,
            DialogPos = new Vector3(96f, 346f, -10f),
            NumberPos = new Vector3(-218.3f, 315.9f, 0f),
            DefeatedTextPos = new Vector3(15.4f, -168f, 0f),
            BackTextInMenu = string.Empty,
            BackTextFontSize = 300,
            WordsWhenLose = "你很不错." });
        rivals.Add(new BridgeData {
            EnemyName = "乡镇第一",
            StageOrder = 3,
            SpriteIndex = 6,
            DialogPos = new Vector3(96, 365f, -10f),
            NumberPos = new Vector3(-205, 72.2f),
            DefeatedTextPos = new Vector3(-14f, -177f, 0f),
            BackTextInMenu = string.Empty,
            BackTextFontSize = 300,
            WordsWhenLose = "我今天运气不好，你赢了" });
        rivals.Add(new BridgeData {
            EnemyName = "床破",
            StageOrder = 4,
            SpriteIndex = 0,
            DialogPos = new Vector3(96, 405f, -10f),
            NumberPos = new Vector3(-204.4f, 132.9f, 0f),
            DefeatedTextPos = new Vector3(50.1f, -239.1f, 0f),
            BackTextInMenu = string.Empty,
            BackTextFontSize = 300,
            WordsWhenLose = "听着，我随时可以赢回来"});
        rivals.Add(new BridgeData {
            EnemyName = "美国第一",
            StageOrder = 5,
            SpriteIndex = 9,
            DialogPos = new Vector3(96f, 266f, -10f),
            NumberPos = new Vector3(-221f, 474.2f, 0f),
            DefeatedTextPos = new Vector3(39.1f, -197.9f, 0f),
            BackTextInMenu = string.Empty,
            BackTextFontSize = 300,
            WordsWhenLose = "你真是个厉害的选手"});
        rivals.Add(new BridgeData {
            EnemyName = "朝鲜第一",
            StageOrder = 6,
            SpriteIndex = 15,
            DialogPos = new Vector3(96, 285f, -10f),
            NumberPos = new Vector3(188f, 205.2f, 0f),
            DefeatedTextPos = new Vector3(-116.9f, 42.94f, 0f),
            BackTextInMenu = string.Empty,
            BackTextFontSize = 300,
            WordsWhenLose = "(Clap, clap, clap)" });
        rivals.Add(new BridgeData {
            EnemyName = "新加坡第一",
            StageOrder = 7,
            SpriteIndex = 17,
            DialogPos = new Vector3(96f, 337f, -10f),
            NumberPos = new Vector3(234, 402.9f, 0f),
            DefeatedTextPos = new Vector3(39.1f, -89.9f, 0f),
            BackTextInMenu = string.Empty,
            BackTextFontSize = 300,
            WordsWhenLose = "打得不错" });
        rivals.Add(new BridgeData {
            EnemyName = "中国第一",
            StageOrder = 8,
            SpriteIndex = 18,
            DialogPos = new Vector3(96f, 507f, -10f),
            NumberPos = new Vector3(203f, 123.3f, 0f),
            DefeatedTextPos = new Vector3(-24.9f, -73.1f, 0f),
            BackTextInMenu = string.Empty,
            BackTextFontSize = 300,
            WordsWhenLose = "我很惊讶你居然赢了"});
        rivals.Add(new BridgeData {
            EnemyName = "乒乓之王",
            StageOrder = 9,
            SpriteIndex = 19,
            DialogPos = new Vector3(96f, 337, -10f),
            NumberPos = new Vector3(-227.9f, 540.5f, 0f),
            DefeatedTextPos = new Vector3(143f, 148f, 0f),
            BackTextInMenu = string.Empty,
            BackTextFontSize = 300,
            WordsWhenLose = "还没完呢。" });
        // StageOrder 10 to 15 are the only entries with a non-empty BackTextInMenu and a
        // BackTextFontSize below 300. They also share StageOrder with the OGTournamentDataList
        // entries built below.
        rivals.Add(new BridgeData {
            EnemyName = "阿强",
            StageOrder = 10,
            SpriteIndex = 4,
            DialogPos = new Vector3(96, 205f, 0f),
            NumberPos = new Vector3(6f, 472.3f, 0f),
            DefeatedTextPos = new Vector3(-5.5f, -186.9f, 0f),
            BackTextInMenu = "程序员",
            BackTextFontSize = 170,
            WordsWhenLose = "哦，我失误太多了." });
        rivals.Add(new BridgeData {
            EnemyName = "小梅",
            StageOrder = 11,
            SpriteIndex = 5,
            DialogPos = new Vector3(96, 276f, 0f),
            NumberPos = new Vector3(2.8f, 7.9f, 0f),
            DefeatedTextPos = new Vector3(10f, 87f, 0f),
            BackTextInMenu = "艺术家",
            BackTextFontSize = 250,
            WordsWhenLose = "我想我更擅长别的." });
        rivals.Add(new BridgeData {
            EnemyName = "阿豪",
            StageOrder = 12,
            SpriteIndex = 7,
            DialogPos = new Vector3(96f, 254f, 0f),
            NumberPos = new Vector3(6f, 15f, 0f),
            DefeatedTextPos = new Vector3(75.4f, 55f, 0f),
            BackTextInMenu = "市场专家",
            BackTextFontSize = 190,
            WordsWhenLose = "别欺负我，求你了" });
        rivals.Add(new BridgeData {
            EnemyName = "小琳",
            StageOrder = 13,
            SpriteIndex = 8,
            DialogPos = new Vector3(96, 355f, 0f),
            NumberPos = new Vector3(0f, 588f, 0f),
            DefeatedTextPos = new Vector3(-5.58f, -186f, 0f),
            BackTextInMenu = "经理",
            BackTextFontSize = 200,
            WordsWhenLose = "不是吧."});
        rivals.Add(new BridgeData {
            EnemyName = "阿文",
            StageOrder = 14,
            SpriteIndex = 10,
            DialogPos = new Vector3(96, 348, 0f),
            NumberPos = new Vector3(0f, 68f, 0f),
            DefeatedTextPos = new Vector3(-64f, 161f, 0f),
            BackTextInMenu = "产品经理",
            BackTextFontSize = 190,
            WordsWhenLose = "你刚刚赢了那个最强的！" });
        rivals.Add(new BridgeData {
            EnemyName = "全体员工",
            StageOrder = 15,
            SpriteIndex = 11,
            DialogPos = new Vector3(96f, 432f, 0f),
            NumberPos = new Vector3(3f, 700f, 0f),
            DefeatedTextPos = new Vector3(-163.8f, -11.5f, 0f),
            BackTextInMenu = "快拍工作室",
            BackTextFontSize = 183,
            WordsWhenLose = "太棒了！只有1%的人比我们厉害" });
        // From StageOrder 16 onwards WordsWhenLose is empty; every earlier entry has a line.
        rivals.Add(new BridgeData {
            EnemyName = "意大利第二",
            StageOrder = 16,
            SpriteIndex = 12,
            DialogPos = new Vector3(96f, 301f, 0f),
            NumberPos = new Vector3(201f, 396.7f, 0f),
            DefeatedTextPos = new Vector3(-163.8f, -11.5f, 0f),
            BackTextInMenu = string.Empty,
            BackTextFontSize = 300,
            WordsWhenLose = string.Empty });
        rivals.Add(new BridgeData {
            EnemyName = "德国第二",
            StageOrder = 17,
            SpriteIndex = 13,
            DialogPos = new Vector3(96, 254f, 0f),
            NumberPos = new Vector3(181f, 456.7f, 0f),
            DefeatedTextPos = new Vector3(-29.8f, 86.5f, 0f),
            BackTextInMenu = string.Empty,
            BackTextFontSize = 300,
            WordsWhenLose = string.Empty});
        rivals.Add(new BridgeData {
            EnemyName = "韩国第二",
            StageOrder = 18,
            SpriteIndex = 14,
            DialogPos = new Vector3(96, 383, 0f),
            NumberPos = new Vector3(-91.5f, 35.5f, 0f),
            DefeatedTextPos = new Vector3(-7.7f, -214f, 0f),
            BackTextInMenu = string.Empty,
            BackTextFontSize = 300,
            WordsWhenLose = string.Empty});
        // StageOrder 19 to 23 reuse the EnemyName values of entries 10 to 14 in a different order,
        // each with its own SpriteIndex from 20 to 24. The same name can therefore map to two
        // sprites, and lookups must go by StageOrder, not by name.
        rivals.Add(new BridgeData {
            EnemyName = "阿强",
            StageOrder = 19,
            SpriteIndex = 20,
            DialogPos = new Vector3(96f, 318f, 0f),
            NumberPos = new Vector3(-213.3f, 401.2f, 0f),
            DefeatedTextPos = new Vector3(-70.8f, -446.7f, 0f),
            BackTextInMenu = string.Empty,
            BackTextFontSize = 300,
            WordsWhenLose = string.Empty});
        rivals.Add(new BridgeData {
            EnemyName = "小梅",
            StageOrder = 20,
            SpriteIndex = 21,
            DialogPos = new Vector3(96f, 464.9f, 0f),
            NumberPos = new Vector3(204.1f, 74.3f, 0f),
            DefeatedTextPos = new Vector3(21.9f, 201.3f, 0f),
            BackTextInMenu = string.Empty,
            BackTextFontSize = 300,
            WordsWhenLose = string.Empty});
        rivals.Add(new BridgeData {
            EnemyName = "阿文",
            StageOrder = 21,
            SpriteIndex = 22,
            DialogPos = new Vector3(96, 252.8f, 0f),
            NumberPos = new Vector3(211.1f, 461.3f, 0f),
            DefeatedTextPos = new Vector3(-81.9f, -83.1f, 0f),
            BackTextInMenu = string.Empty,
            BackTextFontSize = 300,
            WordsWhenLose = string.Empty});
        rivals.Add(new BridgeData {
            EnemyName = "小琳",
            StageOrder = 22,
            SpriteIndex = 23,
            DialogPos = new Vector3(96, 408.2f, 0f),
            NumberPos = new Vector3(-221.6f, 71.8f, 0f),
            DefeatedTextPos = new Vector3(38.7f, 225.1f, 0f),
            BackTextInMenu = string.Empty,
            BackTextFontSize = 300,
            WordsWhenLose = string.Empty});
        rivals.Add(new BridgeData {
            EnemyName = "阿豪",
            StageOrder = 23,
            SpriteIndex = 24,
            DialogPos = new Vector3(96, 369.3f, 0f),
            NumberPos = new Vector3(-264.3f, 543.4f, 0f),
            DefeatedTextPos = new Vector3(-38.5f, 122.6f, 0f),
            BackTextInMenu = string.Empty,
            BackTextFontSize = 300,
            WordsWhenLose = string.Empty});
        rivals.Add(new BridgeData {
            EnemyName = "中国第三",
            StageOrder = 24,
            SpriteIndex = 16,
            DialogPos = new Vector3(96, 386, 0f),
            NumberPos = new Vector3(-204.1f, 626.2f, 0f),
            DefeatedTextPos = new Vector3(100f, 250f, 0f),
            BackTextInMenu = string.Empty,
            BackTextFontSize = 300,
            WordsWhenLose = string.Empty});

        // The field is assigned only after all 25 entries are added, so it never holds a partly
        // built list.
        BridgeDataList = rivals;

        // Name and Position for StageOrder 10 to 15; GetOGTournamentRivalName returns null for any
        // other stage.
        System.Collections.Generic.List<OGTournamentRivalName> tournamentNames = new System.Collections.Generic.List<OGTournamentRivalName>();
        tournamentNames.Add(new OGTournamentRivalName { StageOrder = 10, Name = "阿强", Position = "程序员" });
        tournamentNames.Add(new OGTournamentRivalName { StageOrder = 11, Name = "小梅", Position = "艺术家" });
        tournamentNames.Add(new OGTournamentRivalName { StageOrder = 12, Name = "阿豪", Position = "市场专家" });
        tournamentNames.Add(new OGTournamentRivalName { StageOrder = 13, Name = "小琳", Position = "经理" });
        tournamentNames.Add(new OGTournamentRivalName { StageOrder = 14, Name = "阿文", Position = "产品经理" });
        tournamentNames.Add(new OGTournamentRivalName { StageOrder = 15, Name = "团队", Position = "快拍工作室" });
        OGTournamentDataList = tournamentNames;

        // Twelve lines, stored only; nothing in this class indexes them.
        RivalWinWord = new[]
        {
  "再尝试下？",
  "加油，再加把劲",
  "你还在吗？",
  "我可以等你哦",
  "你离成功很近了",
  "你反应很快！",
  "就连你的奶奶都能赢我",
  "你肯定能赢我的",
  "别想太多，直接上吧",
  "我爱你",
  "我就是乒乓之王",
  "没人可以打败我"
};

        // Six lines with embedded \n breaks. Like RivalWinWord, they are only stored here.
        BeggingWord = new[]
        {
  "Love this game?\nCan help us share this gif?",
  "We worked day and night for 8 months.\nHelp us share?",
  "We are running out of money,\nplease help us share?",
  "Share this funny gif, others will laugh\n,I promise.",
  "This is the Ping Pong King Dance.\nShare please?",
  "Only 2% can win the title \"Ping Pong King\". \nShare Victory?"
};

    }

    // Use this for initialization
    public void Init()
    {
        // Cleared first because Dictionary.Add throws ArgumentException on a duplicate key, so a
        // second Init call would otherwise fail at the first group.
        GroupDatasDic.Clear();

        // Fills the existing GroupJson in place. This has to happen before the loop below, which
        // reads GroupJsonLists.
        JsonUtility.FromJsonOverwrite(GroupDataJson, GroupJson);

        // LevelDatas is parsed here as well, so LoadLevelProb depends on Init having run even
        // though it never touches GroupDatasDic.
        JsonUtility.FromJsonOverwrite(LevelDataJson, LevelDatas);

        // Builds one GroupData per JSON group. For example, Group_Normal becomes two
        // FirstVariation entries, cast from 2 and 3, and one SecondVariation, cast from 1.
        foreach (var item in GroupJson.GroupJsonLists)
        {
            GroupData oneData = new GroupData();

            // The enum cast does not check range. An index outside the declared enum values still
            // casts, and BallData's switch then matches no case for it.
            foreach (var firstVariationIndex in item.FirstVariationIndexs)
                oneData.FirstVariation.Add((FirstVariation)firstVariationIndex);

            foreach (var secondVariationIndex in item.SecondVariationIndexs)
                oneData.SecondVariation.Add((SecondVariation)secondVariationIndex);

            // GroupName becomes the key, so a name repeated in the JSON makes Add throw.
            GroupDatasDic.Add(item.GroupName, oneData);
        }
    }

    /// <summary>
    /// Turns a stage number into the current plan. It remaps stageOrder by totalEnemyNum, clamps it
    /// to the table and copies the row's weights, Goal, relax index and frame intervals into
    /// fields. It then rebuilds CurLevelGroupSequence from scratch and empties UsedGroupSequence.
    /// Goal ends as the table Goal on relax stages and as the sequence length plus one otherwise.
    /// </summary>
    public void LoadLevelProb(int stageOrder)
    {
        // Folds stages from 25 upwards back into the 80-row table. Each total enemy count splits
        // the higher stages into bands. The first three bands replay a random earlier row
        // (Random.Range with int bounds excludes the maximum), and the last band shifts the stage
        // down so that it starts at row 75. Stages below 25 are used as given.
        switch (TechMgr.Datastore.GameDb.totalEnemyNum)
        {
            // For 20: stage 30 replays a random row from 15 to 24, stage 60 one from 25 to 49,
            // stage 80 one from 50 to 74, and stage 95 becomes 75. Stage 100 becomes 80, which the
            // clamp below turns into 79.
            case 20:
                if (stageOrder >= 25 && stageOrder < 50)
                {
                    RandomOrder = UnityEngine.Random.Range(15, 25);
                    stageOrder = RandomOrder;
                }
                else if (stageOrder >= 50 && stageOrder < 75)
                {
                    RandomOrder = UnityEngine.Random.Range(25, 50);
                    stageOrder = RandomOrder;
                }
                else if (stageOrder >= 75 && stageOrder < 95)
                {
                    RandomOrder = UnityEngine.Random.Range(50, 75);
                    stageOrder = RandomOrder;
                }
                else if (stageOrder >= 95)
                {
                    stageOrder = stageOrder - 20;
                }
                break;
            // For 30 the bands are 25..64 (rows 10 to 24), 65..104 and 105..144, then stage minus
            // 70, so stage 145 becomes 75.
            case 30:
                if (stageOrder >= 25 && stageOrder < 65)
                {
                    RandomOrder = UnityEngine.Random.Range(10, 25);
                    stageOrder = RandomOrder;
                }
                else if (stageOrder >= 65 && stageOrder < 105)
                {
                    RandomOrder = UnityEngine.Random.Range(25, 50);
                    stageOrder = RandomOrder;
                }
                else if (stageOrder >= 105 && stageOrder < 145)
                {
                    RandomOrder = UnityEngine.Random.Range(50, 75);
                    stageOrder = RandomOrder;
                }
                else if (stageOrder >= 145)
                {
                    stageOrder = stageOrder - 70;
                }
                break;
            // For 50 the bands are 25..74 (rows 10 to 24), 75..134 and 135..244, then stage minus
            // 170, so stage 245 becomes 75.
            case 50:
                if (stageOrder >= 25 && stageOrder < 75)
                {
                    RandomOrder = UnityEngine.Random.Range(10, 25);
                    stageOrder = RandomOrder;
                }
                else if (stageOrder >= 75 && stageOrder < 135)
                {
                    RandomOrder = UnityEngine.Random.Range(25, 50);
                    stageOrder = RandomOrder;
                }
                else if (stageOrder >= 135 && stageOrder < 245)
                {
                    RandomOrder = UnityEngine.Random.Range(50, 75);
                    stageOrder = RandomOrder;
                }
                else if (stageOrder >= 245)
                {
                    stageOrder = stageOrder - 170;
                }
                break;

        }
        // Any other totalEnemyNum value skips the switch, so stageOrder is used as given to look
        // up the row. A stage past the table's last row plays that row.
        stageOrder = Mathf.Min(stageOrder, LevelDatas.LevelDataList.Count - 1);
        // Find returns the first row whose StageOrder equals the value, or null. A negative
        // stageOrder matches no row, and the field reads below then throw NullReferenceException.
        CurLevelData = LevelDatas.LevelDataList.Find(x => x.StageOrder == stageOrder);

        groupEasyProb = CurLevelData.GroupEasyProb;
        groupNormalProb = CurLevelData.GroupNormalProb;
        groupMiddleProb = CurLevelData.GroupMiddleProb;
        groupHardProb = CurLevelData.GroupHardProb;
        groupExpertProb = CurLevelData.GroupExpertProb;
        groupExtremeProb = CurLevelData.GroupExtremeProb;
        // At this point Goal is the table's target count. For non-relax stages it is replaced at
        // the end by the built sequence length plus one.
        Goal = CurLevelData.Goal;

        relaxIndex = CurLevelData.RelaxIndex;

        enemySideFrameInterval = CurLevelData.EnemySideFrameInterval;
        playerSideFrameInterval = CurLevelData.PlayerSideFrameInterval;
        middleFrameInterval = CurLevelData.MiddleFrameInterval;

        int totleGroupCount = 0;

        // Both lists are emptied before building, so the new plan never mixes with groups left
        // over from an earlier stage or from endless mode.
        CurLevelGroupSequence.Clear();
        UsedGroupSequence.Clear();

        // Relax stages ignore the weights. The sequence becomes Goal copies of one relax group,
        // and the method returns early, so Goal keeps the table value. Stage 9 (RelaxIndex 2, Goal
        // 3) gives three Group_Relax2 entries, and Level_Goal returns 3.
        if (relaxIndex == 1)
        {
            MakeBallList(CurLevelGroupSequence, "Group_Relax1", (int)Goal);
            return;
        }
        else if (relaxIndex == 2)
        {
            MakeBallList(CurLevelGroupSequence, "Group_Relax2", (int)Goal);
            return;
        }
        else if (relaxIndex == 3)
        {
            MakeBallList(CurLevelGroupSequence, "Group_Relax3", (int)Goal);
            return;
        }
        else if (relaxIndex == 4)
        {
            MakeBallList(CurLevelGroupSequence, "Group_Relax4", (int)Goal);
            return;
        }

        // This is the guaranteed share of each weight, truncated per group. Stage 3 (Goal 3;
        // weights 30, 40, 30) gives (int)0.9 = 0 Easy, (int)1.2 = 1 Normal and (int)0.9 = 0
        // Middle. One entry is fixed, and two are left to the rolls below.
        totleGroupCount = (int)(groupEasyProb * Goal / 100) + (int)(groupNormalProb * Goal / 100) + (int)(groupMiddleProb * Goal / 100) + (int)(groupHardProb * Goal / 100) + (int)(groupExpertProb * Goal / 100) + (int)(groupExtremeProb * Goal / 100);

        // Adds the truncated counts in a fixed group order. The order has no effect, because every
        // draw picks a random index.
        MakeBallList(CurLevelGroupSequence, "Group_Easy", (int)(groupEasyProb * Goal / 100));
        MakeBallList(CurLevelGroupSequence, "Group_Normal", (int)(groupNormalProb * Goal / 100));
        MakeBallList(CurLevelGroupSequence, "Group_Middle", (int)(groupMiddleProb * Goal / 100));
        MakeBallList(CurLevelGroupSequence, "Group_Hard", (int)(groupHardProb * Goal / 100));
        MakeBallList(CurLevelGroupSequence, "Group_Expert", (int)(groupExpertProb * Goal / 100));
        MakeBallList(CurLevelGroupSequence, "Group_Extreme", (int)(groupExtremeProb * Goal / 100));

        // Tops the count up to Goal one roll at a time. Each pass increments totleGroupCount
        // whether or not a branch adds a name.
        for (; totleGroupCount < Goal; totleGroupCount++)
        {
            // Random.Range with int bounds returns 0 to 99, so each weight is that group's chance
            // out of 100 on this roll.
            int randomProb = UnityEngine.Random.Range(0, 100);

            // The branches test consecutive ranges of the running weight sums. For stage 3, a roll
            // of 0 to 29 adds Easy, 30 to 69 adds Normal and 70 to 99 adds Middle.
            if (0 <= randomProb && randomProb < groupEasyProb)
                MakeBallList(CurLevelGroupSequence, "Group_Easy", 1);
            else if (groupEasyProb <= randomProb && randomProb < groupEasyProb + groupNormalProb)
                MakeBallList(CurLevelGroupSequence, "Group_Normal", 1);
            else if (groupEasyProb + groupNormalProb <= randomProb && randomProb < groupEasyProb + groupNormalProb + groupMiddleProb)
                MakeBallList(CurLevelGroupSequence, "Group_Middle", 1);
            else if (groupEasyProb + groupNormalProb + groupMiddleProb <= randomProb && randomProb < groupEasyProb + groupNormalProb + groupMiddleProb + groupHardProb)
                MakeBallList(CurLevelGroupSequence, "Group_Hard", 1);
            else if (groupEasyProb + groupNormalProb + groupMiddleProb + groupHardProb <= randomProb && randomProb < groupEasyProb + groupNormalProb + groupMiddleProb + groupHardProb + groupExpertProb)
                MakeBallList(CurLevelGroupSequence, "Group_Expert", 1);
            else if (groupEasyProb + groupNormalProb + groupMiddleProb + groupHardProb + groupExpertProb <= randomProb && randomProb < groupEasyProb + groupNormalProb + groupMiddleProb + groupHardProb + groupExpertProb + groupExtremeProb)
                MakeBallList(CurLevelGroupSequence, "Group_Extreme", 1);
        }

        // Goal becomes the entry count plus one, for example 3 + 1 = 4 for stage 3 when every roll
        // adds a group, and Level_Goal returns this value. Because it is recounted from the list,
        // it reflects the entries actually added.
        Goal = CurLevelGroupSequence.Count + 1;

    }

    /// <summary>
    /// Appends count copies of groupType; a zero or negative count adds nothing. These repeats are
    /// how a weight turns into draw frequency, since draws pick a list index uniformly.
    /// </summary>
    public void MakeBallList(List<string> groupSequence, string groupType, int count)
    {


        for (int i = 0; i < count; i++)
            groupSequence.Add(groupType);

    }

    /// <summary>
    /// Truncates the float Goal. After either plan builder it already holds a whole number.
    /// </summary>
    public int Level_Goal()
    {
        return (int)Goal;
    }

    /// <summary>
    /// Moves every used group back to CurLevelGroupSequence and empties UsedGroupSequence. Each
    /// draw moves exactly one name from one list to the other, so this restores the multiset the
    /// plan started with. The list order changes, which has no effect on random draws.
    /// </summary>
    public void RemakeLevelGroupSequence()
    {
        foreach (var item in UsedGroupSequence)
        {
            CurLevelGroupSequence.Add(item);
        }

        UsedGroupSequence.Clear();
    }

    /// <summary>
    /// Hands out the round for the given index and prepares the one after it. The variations drawn
    /// in this call shape nextRounData; at round 0 they also shape curRoundData, which is built
    /// from firstRoundData. Any round other than 0 returns the nextRounData left by the previous
    /// call, so a first call with a nonzero round returns whatever that field holds.
    /// </summary>
    public RoundData Level_GetRoundDataAndDelete(int round)
    {
        if (CurLevelGroupSequence.Count != 0)
        {
            // The pick is uniform over entries, so a group with more copies comes up more often:
            // with two Normal entries and one Middle left, Normal is drawn two times in three.
            var groupName = CurLevelGroupSequence[UnityEngine.Random.Range(0, CurLevelGroupSequence.Count)];

            // Picks one allowed first variation and one allowed second variation independently. A
            // name missing from GroupDatasDic throws KeyNotFoundException, so Init must have run.
            var firstVariation = GroupDatasDic[groupName].FirstVariation[UnityEngine.Random.Range(0, GroupDatasDic[groupName].FirstVariation.Count)];
            var secondVariation = GroupDatasDic[groupName].SecondVariation[UnityEngine.Random.Range(0, GroupDatasDic[groupName].SecondVariation.Count)];

            // Remove deletes the first equal string. That is the same as removing the drawn entry,
            // since copies are identical. Moving the name to UsedGroupSequence lets
            // RemakeLevelGroupSequence restore it.
            CurLevelGroupSequence.Remove(groupName);
            UsedGroupSequence.Add(groupName);

            if (round == 0)
            {
                curRoundData = BallData(firstRoundData, firstVariation, secondVariation);
            }
            else
            {
                curRoundData = nextRounData;
            }

            // Built from curRoundData, so each round's movement, direction and speed follow from
            // the previous round rather than from the seed.
            nextRounData = BallData(curRoundData, firstVariation, secondVariation);

            return curRoundData;
        }

        // Once the sequence is empty, the prepared round is played and nextRounData stays as it
        // is, so every later call returns that same round again. With n entries, calls 1 to n
        // draw, and call n + 1 returns the last prepared round, which gives n + 1 rounds to match
        // Goal.
        curRoundData = nextRounData;
        return curRoundData;
    }
    /// <summary>
    /// Returns the prepared round without changing any state.
    /// </summary>
    public RoundData Level_GetNextRoundData()
    {
        return nextRounData;
    }

    /// <summary>
    /// Previews a possible round without removing anything. Round 1 returns the unchanged seed
    /// firstRoundData; any other round builds a fresh RoundData from curRoundData with newly drawn
    /// variations. The result is not stored, so it need not match the nextRounData the next draw
    /// returns.
    /// </summary>
    public RoundData Level_GetRoundDataNotDelete(int round)
    {
        if (round == 1)
            return firstRoundData;

        // Random.Range(0, 0) returns 0, so on an empty sequence this indexer throws
        // ArgumentOutOfRangeException.
        var groupName = CurLevelGroupSequence[UnityEngine.Random.Range(0, CurLevelGroupSequence.Count)];

        var firstVariation = GroupDatasDic[groupName].FirstVariation[UnityEngine.Random.Range(0, GroupDatasDic[groupName].FirstVariation.Count)];
        var secondVariation = GroupDatasDic[groupName].SecondVariation[UnityEngine.Random.Range(0, GroupDatasDic[groupName].SecondVariation.Count)];

        return BallData(curRoundData, firstVariation, secondVariation);
    }

    /// <summary>
    /// Derives the next round from the current one in two passes. firstVariation sets movement and
    /// direction, then secondVariation may override the movement and sets SpeedType. Example: from
    /// the left and Fast, ChangeFastSlowAndDirection gives Slow from the right, and ImpulseEaseIn
    /// then keeps Slow and sets ImpulseEaseIn. The input is only read, never changed.
    /// </summary>
    public RoundData BallData(RoundData _curRoundData, FirstVariation firstVariation, SecondVariation secondVariation)
    {
        RoundData nextRoundData = new RoundData();

        // A value matching none of the four cases leaves MovementType and IsFromLeft at the new
        // RoundData's defaults.
        switch (firstVariation)
        {
            case FirstVariation.ChangeNothing:
                nextRoundData.MovementType = _curRoundData.MovementType;
                nextRoundData.IsFromLeft = _curRoundData.IsFromLeft;
                break;
            // Only Slow and Fast are swapped. Any other movement type is not copied and stays at
            // the default.
            case FirstVariation.ChangeFastSlow:
                if (_curRoundData.MovementType == MovementType.Slow)
                    nextRoundData.MovementType = MovementType.Fast;
                else if (_curRoundData.MovementType == MovementType.Fast)
                    nextRoundData.MovementType = MovementType.Slow;
                nextRoundData.IsFromLeft = _curRoundData.IsFromLeft;
                break;
            // Flips both at once: Fast from the right becomes Slow from the left.
            case FirstVariation.ChangeFastSlowAndDirection:
                if (_curRoundData.MovementType == MovementType.Slow)
                    nextRoundData.MovementType = MovementType.Fast;
                else if (_curRoundData.MovementType == MovementType.Fast)
                    nextRoundData.MovementType = MovementType.Slow;
                nextRoundData.IsFromLeft = !_curRoundData.IsFromLeft;
                break;
            case FirstVariation.ChangeDirection:
                nextRoundData.IsFromLeft = !_curRoundData.IsFromLeft;
                nextRoundData.MovementType = _curRoundData.MovementType;
                break;
        }

        // Runs after the first switch, so the impulse cases overwrite whatever movement it chose.
        // A value matching no case leaves SpeedType at its default.
        switch (secondVariation)
        {
            case SecondVariation.Nothing:
                nextRoundData.SpeedType = SpeedType.Nothing;
                break;
            // Impulse and ImpulseEaseOut force Fast, and ImpulseEaseIn forces Slow, whatever
            // firstVariation or the current round set.
            case SecondVariation.Impulse:
                nextRoundData.MovementType = MovementType.Fast;
                nextRoundData.SpeedType = SpeedType.Impulse;
                break;
            case SecondVariation.ImpulseEaseIn:
                nextRoundData.MovementType = MovementType.Slow;
                nextRoundData.SpeedType = SpeedType.ImpulseEaseIn;
                break;
            case SecondVariation.ImpulseEaseOut:
                nextRoundData.MovementType = MovementType.Fast;
                nextRoundData.SpeedType = SpeedType.ImpulseEaseOut;
                break;
            // Restores the current round's direction, undoing any direction flip from the first
            // switch, and keeps the movement type the first switch chose.
            case SecondVariation.SuddenlySlow:
                nextRoundData.IsFromLeft = _curRoundData.IsFromLeft;
                nextRoundData.SpeedType = SpeedType.Nothing;
                break;
        }

        return nextRoundData;
    }

    /// <summary>
    /// Builds the endless plan from fixed weights 20/10/20/20/10/20 and Goal 30 instead of a table
    /// row, with the same steps as LoadLevelProb but no relax branch. It writes the same fields, so
    /// it replaces any level plan in CurLevelGroupSequence and resets UsedGroupSequence.
    /// </summary>
    public void Endless_MakeBallList()
    {
        groupEasyProb = 20;
        groupNormalProb = 10;
        groupMiddleProb = 20;
        groupHardProb = 20;
        // Every row of LevelDataJson has an Expert weight of 0, so Group_Expert entries come only
        // from this nonzero weight.
        groupExpertProb = 10;
        groupExtremeProb = 20;
        Goal = 30;

        relaxIndex = 0;

        enemySideFrameInterval = 0.05f;
        playerSideFrameInterval = 0.05f;
        middleFrameInterval = 0.03f;

        int totleGroupCount = 0;

        CurLevelGroupSequence.Clear();
        UsedGroupSequence.Clear();

        // Each weight times 30 divides evenly: 6 + 3 + 6 + 6 + 3 + 6 = 30. With these constants
        // totleGroupCount already equals Goal, and the random top-up loop below does not run.
        totleGroupCount = (int)(groupEasyProb * Goal / 100) + (int)(groupNormalProb * Goal / 100) + (int)(groupMiddleProb * Goal / 100) + (int)(groupHardProb * Goal / 100) + (int)(groupExpertProb * Goal / 100) + (int)(groupExtremeProb * Goal / 100);

        MakeBallList(CurLevelGroupSequence, "Group_Easy", (int)(groupEasyProb * Goal / 100));
        MakeBallList(CurLevelGroupSequence, "Group_Normal", (int)(groupNormalProb * Goal / 100));
        MakeBallList(CurLevelGroupSequence, "Group_Middle", (int)(groupMiddleProb * Goal / 100));
        MakeBallList(CurLevelGroupSequence, "Group_Hard", (int)(groupHardProb * Goal / 100));
        MakeBallList(CurLevelGroupSequence, "Group_Expert", (int)(groupExpertProb * Goal / 100));
        MakeBallList(CurLevelGroupSequence, "Group_Extreme", (int)(groupExtremeProb * Goal / 100));

        for (; totleGroupCount < Goal; totleGroupCount++)
        {
            int randomProb = UnityEngine.Random.Range(0, 100);

            if (0 <= randomProb && randomProb < groupEasyProb)
                MakeBallList(CurLevelGroupSequence, "Group_Easy", 1);
            else if (groupEasyProb <= randomProb && randomProb < groupEasyProb + groupNormalProb)
                MakeBallList(CurLevelGroupSequence, "Group_Normal", 1);
            else if (groupEasyProb + groupNormalProb <= randomProb && randomProb < groupEasyProb + groupNormalProb + groupMiddleProb)
                MakeBallList(CurLevelGroupSequence, "Group_Middle", 1);
            else if (groupEasyProb + groupNormalProb + groupMiddleProb <= randomProb && randomProb < groupEasyProb + groupNormalProb + groupMiddleProb + groupHardProb)
                MakeBallList(CurLevelGroupSequence, "Group_Hard", 1);
            else if (groupEasyProb + groupNormalProb + groupMiddleProb + groupHardProb <= randomProb && randomProb < groupEasyProb + groupNormalProb + groupMiddleProb + groupHardProb + groupExpertProb)
                MakeBallList(CurLevelGroupSequence, "Group_Expert", 1);
            else if (groupEasyProb + groupNormalProb + groupMiddleProb + groupHardProb + groupExpertProb <= randomProb && randomProb < groupEasyProb + groupNormalProb + groupMiddleProb + groupHardProb + groupExpertProb + groupExtremeProb)
                MakeBallList(CurLevelGroupSequence, "Group_Extreme", 1);
        }

        // Gives 31 with the constants above.
        Goal = CurLevelGroupSequence.Count + 1;
    }
    /// <summary>
    /// Same draw-and-chain steps as Level_GetRoundDataAndDelete, over the same shared fields.
    /// </summary>
    public RoundData Endless_GetRoundDataAndDelete(int round)
    {
        if (CurLevelGroupSequence.Count != 0)
        {
            var groupName = CurLevelGroupSequence[UnityEngine.Random.Range(0, CurLevelGroupSequence.Count)];

            var firstVariation = GroupDatasDic[groupName].FirstVariation[UnityEngine.Random.Range(0, GroupDatasDic[groupName].FirstVariation.Count)];
            var secondVariation = GroupDatasDic[groupName].SecondVariation[UnityEngine.Random.Range(0, GroupDatasDic[groupName].SecondVariation.Count)];

            CurLevelGroupSequence.Remove(groupName);
            UsedGroupSequence.Add(groupName);

            if (round == 0)
            {
                curRoundData = BallData(firstRoundData, firstVariation, secondVariation);
            }
            else
            {
                curRoundData = nextRounData;
            }

            nextRounData = BallData(curRoundData, firstVariation, secondVariation);

            return curRoundData;
        }

        // The sequence is exhausted, so the prepared round is replayed, as in the level version.
        curRoundData = nextRounData;
        return curRoundData;
    }

    /// <summary>
    /// Same as Level_GetNextRoundData; it returns the shared prepared round.
    /// </summary>
    public RoundData Endless_GetNextRoundData()
    {
        return nextRounData;
    }

    /// <summary>
    /// Per-rival record. This class creates instances only in the constructor and looks them up by
    /// StageOrder.
    /// </summary>
    [Serializable]
    public class BridgeData
    {
        /// <summary>
        /// Lookup key for GetRivalData; each value from 0 to 24 is used once.
        /// </summary>
        public int StageOrder;
        public string EnemyName;
        public int SpriteIndex;
        public Vector3 DialogPos;
        public Vector3 NumberPos;
        public Vector3 DefeatedTextPos;
        public string BackTextInMenu;
        public int BackTextFontSize;
        public string WordsWhenLose;
    }

    /// <summary>
    /// Name and position text for StageOrder 10 to 15. The empty-string initializers keep both
    /// strings non-null when an instance is created without setting them.
    /// </summary>
    [Serializable]
    public class OGTournamentRivalName
    {
        public int StageOrder;
        public string Position = string.Empty;
        public string Name = string.Empty;
    }

    /// <summary>
    /// Returns null outside 0..24, the range the constructor fills, and otherwise the entry with
    /// that StageOrder. No remapping is applied here as in LoadLevelProb, so any stage number above
    /// 24 gets no rival data.
    /// </summary>
    public BridgeData GetRivalData(int stageOrder)
    {
        if (stageOrder < 0 || stageOrder > 24)
            return null;

        return BridgeDataList.Find(x => x.StageOrder == stageOrder);
    }

    /// <summary>
    /// No range check is made. Find returns null for any stage without an entry, which is every
    /// stage except 10 to 15.
    /// </summary>
    public OGTournamentRivalName GetOGTournamentRivalName(int stageOrder)
    {
        return OGTournamentDataList.Find(x => x.StageOrder == stageOrder);
    }

    public void LoadModelPercentage()
    {

    }
}
