/*
 * Keeps countdown timers (unit shop, stage, gold, heart, coupon and cubic ads, and ten dungeon
 * slots) running while the app is closed by subtracting elapsed wall-clock time from the stored
 * remaining seconds. Each Set method loads its timer and the last saved time string from
 * MyObject.myChar, works out the seconds since then, lowers the timer, caps it at that timer's
 * maximum, then puts the current time into NowData and calls the timer's save method. Start runs
 * every Set method once at launch with DateTime.Now. A single instance is found or created on
 * demand and kept across scene loads.
 */
using UnityEngine;
using System;

public class TimeManager : MonoBehaviour {

    private static TimeManager m_TimeManager = null;
    /// <summary>
    /// Returns the cached instance, or else searches the scene for one, or else creates a
    /// GameObject named "TimeManager" and adds this component, so callers always get an instance.
    /// </summary>
    public static TimeManager timeManager
    {
        get
        {
            if (m_TimeManager == null)
            {
                m_TimeManager = FindObjectOfType(typeof(TimeManager)) as TimeManager;
                if (m_TimeManager == null)
                {
                    GameObject timeManager = new GameObject("TimeManager");
                    m_TimeManager = timeManager.AddComponent(typeof(TimeManager)) as TimeManager;
                }
            }
            return m_TimeManager;
        }
    }


    void Awake()
    {
        // Keeps this object alive across scene changes so the cached instance behind timeManager
        // is not destroyed.
        DontDestroyOnLoad(this);
    }
    void Start()
    {

        // 각 시간을 Set 메서드를 통해 갱신한다.
        SetUnitShopTime(DateTime.Now);
        SetGoldAdTime(DateTime.Now);
        SetHeartAdTime(DateTime.Now);
        SetCouponAdTime(DateTime.Now);
        SetCubicAdTime(DateTime.Now);
        SetStageTime(DateTime.Now);
        // Ten dungeon slots, indices 0 to 9, so dungeonTime must hold at least ten entries.
        for (int i = 0; i < 10; i++)
        {
            SetDungeonTime(DateTime.Now, i);
        }
    }

    // 유닛 상점 시간
    public void SetUnitShopTime(DateTime _TimeNow)
    {
        MyObject.myChar.LoadUnitShopTime();
        MyObject.myChar.NowData = MyObject.myChar.LoadNowData();
        // DateTime.Parse reads the string with the current culture, the same format
        // DateTime.Now.ToString() writes below, and throws if the stored text cannot be parsed.
        TimeSpan TotalTime = _TimeNow - DateTime.Parse(MyObject.myChar.NowData);

        // Only a running timer is lowered; a timer already at zero stays zero and unitShopChange
        // is left as it was.
        if (MyObject.myChar.unitShopTime > 0)
        {
            // The cast drops fractional seconds. Example: unitShopTime 1000 with 400 seconds
            // elapsed gives sub 600; with 1200 seconds elapsed, sub is -200, so the timer becomes
            // 0 and the shop change flag is set.
            int sub = MyObject.myChar.unitShopTime - (int)TotalTime.TotalSeconds;

            if (sub > 0)
			{
                // If the device clock moved backwards, TotalTime is negative and sub grows past
                // the stored value; the 1800-second cap stops it from growing without limit.
                if (sub > 1800)
                {
                    MyObject.myChar.unitShopTime = 1800;
				}
                else
				{
                    MyObject.myChar.unitShopTime = sub;
				}
			}
            else
			{
                MyObject.myChar.unitShopTime = 0;
                // The flag is only raised on the call where the timer runs out, not on later calls
                // while it stays at zero.
                MyObject.myChar.unitShopChange = true; // 유닛 상점 제품 변화 
			}
		}
        // Uses DateTime.Now rather than _TimeNow, so the stored time marks when this update
        // happened.
        MyObject.myChar.NowData = DateTime.Now.ToString();
        MyObject.myChar.SaveUnitShopTime();
        MyObject.myChar.SaveUnitShopChange();
    }
    // 스테이지 제한 시간
    public void SetStageTime(DateTime _TimeNow)
    {
        MyObject.myChar.LoadStageTime();
        MyObject.myChar.NowData = MyObject.myChar.LoadNowData();
        TimeSpan TotalTime = _TimeNow - DateTime.Parse(MyObject.myChar.NowData);
        if (MyObject.myChar.stageTime > 0)
        {
            int sub = MyObject.myChar.stageTime - (int)TotalTime.TotalSeconds;
            if (sub > 0)
            {
                // The stage timer is capped at 180 seconds, e.g. a stored 150 with the clock moved
                // back 60 seconds gives sub 210, saved as 180.
                if (sub > 180)
                {
                    MyObject.myChar.stageTime = 180;
                }
                else
                {
                    MyObject.myChar.stageTime = sub;
                }
            }
            else
            {
                MyObject.myChar.stageTime = 0;
            }
        }
        MyObject.myChar.NowData = DateTime.Now.ToString();
        MyObject.myChar.SaveStageTime();
    }

    // 광고 시간을 관리하기위한 메서드 (골드 광고)
    public void SetGoldAdTime(DateTime _TimeNow)
    {
        MyObject.myChar.LoadGoldAdTime();
        MyObject.myChar.NowData = MyObject.myChar.LoadNowData();
        TimeSpan TotalTime = _TimeNow - DateTime.Parse(MyObject.myChar.NowData);
        if (MyObject.myChar.goldAdTime > 0)
        {
            int sub = MyObject.myChar.goldAdTime - (int)TotalTime.TotalSeconds;
            if (sub > 0)
            {
                // Gold ad cooldown cap is 900 seconds, the same as the heart and cubic ads.
                if (sub > 900)
                {
                    MyObject.myChar.goldAdTime = 900;
                }
                else
                {
                    MyObject.myChar.goldAdTime = sub;
                }
            }
            else
            {
                MyObject.myChar.goldAdTime = 0;
            }
        }
        MyObject.myChar.NowData = DateTime.Now.ToString();
        MyObject.myChar.SaveGoldAdTime();
    }
    // 광고 시간을 관리하기위한 메서드 (하트 광고)
    public void SetHeartAdTime(DateTime _TimeNow)
    {
        MyObject.myChar.LoadHeartAdTime();
        MyObject.myChar.NowData = MyObject.myChar.LoadNowData();
        TimeSpan TotalTime = _TimeNow - DateTime.Parse(MyObject.myChar.NowData);
        if (MyObject.myChar.heartAdTime > 0)
        {
            int sub = MyObject.myChar.heartAdTime - (int)TotalTime.TotalSeconds;
            if (sub > 0)
            {
                if (sub > 900)
                {
                    MyObject.myChar.heartAdTime = 900;
                }
                else
                {
                    MyObject.myChar.heartAdTime = sub;
                }
            }
            else
            {
                MyObject.myChar.heartAdTime = 0;
            }
        }
        MyObject.myChar.NowData = DateTime.Now.ToString();
        MyObject.myChar.SaveHeartAdTime();
    }
    // 광고 시간을 관리하기위한 메서드 (쿠폰 광고)
    public void SetCouponAdTime(DateTime _TimeNow)
    {
        MyObject.myChar.LoadCouponAdTime();
        MyObject.myChar.NowData = MyObject.myChar.LoadNowData();
        TimeSpan TotalTime = _TimeNow - DateTime.Parse(MyObject.myChar.NowData);
        if (MyObject.myChar.couponAdTime > 0)
        {
            int sub = MyObject.myChar.couponAdTime - (int)TotalTime.TotalSeconds;
            if (sub > 0)
            {
                // The coupon ad uses a shorter 450-second cap.
                if (sub > 450)
                {
                    MyObject.myChar.couponAdTime = 450;
                }
                else
                {
                    MyObject.myChar.couponAdTime = sub;
                }
            }
            else
            {
                MyObject.myChar.couponAdTime = 0;
            }
        }
        MyObject.myChar.NowData = DateTime.Now.ToString();
        MyObject.myChar.SaveCouponAdTime();
    }

    // 광고 시간을 관리하기 위한 메서드 (큐빅 광고)
    public void SetCubicAdTime(DateTime _TimeNow)
    {
        MyObject.myChar.LoadCubicAdTime();
        MyObject.myChar.NowData = MyObject.myChar.LoadNowData();
        TimeSpan TotalTime = _TimeNow - DateTime.Parse(MyObject.myChar.NowData);
        if (MyObject.myChar.cubicAdTime > 0)
        {
            int sub = MyObject.myChar.cubicAdTime - (int)TotalTime.TotalSeconds;
            if (sub > 0)
            {
                if (sub > 900)
                {
                    MyObject.myChar.cubicAdTime = 900;
                }
                else
                {
                    MyObject.myChar.cubicAdTime = sub;
                }
            }
            else
            {
                MyObject.myChar.cubicAdTime = 0;
            }
        }
        MyObject.myChar.NowData = DateTime.Now.ToString();
        // Saves through SaveCubicAdtime, whose name differs in case from the other save methods.
        MyObject.myChar.SaveCubicAdtime();
    }
    // 던전 시간을 관리하기 위한 메서드
    public void SetDungeonTime(DateTime _TimeNow, int _num)
    {
        MyObject.myChar.LoadDungeonTime();
        MyObject.myChar.NowData = MyObject.myChar.LoadNowData();
        TimeSpan TotalTime = _TimeNow - DateTime.Parse(MyObject.myChar.NowData);
        // _num must be a valid index into dungeonTime, or the array access throws.
        if (MyObject.myChar.dungeonTime[_num] > 0)
        {
            int sub = MyObject.myChar.dungeonTime[_num] - (int)TotalTime.TotalSeconds;
            if (sub > 0)
            {
                // The cap shrinks with treasureLv[5]: each level removes 12 seconds, so level 10
                // gives a cap of 600 - 120 = 480 seconds.
                if (sub > 600-MyObject.myChar.treasureLv[5]*12)
                {
                    MyObject.myChar.dungeonTime[_num] = 600 - MyObject.myChar.treasureLv[5] * 12;
                }
                else
                {
                    MyObject.myChar.dungeonTime[_num] = sub;
                }
            }
            else
            {
                MyObject.myChar.dungeonTime[_num] = 0;
            }
        }
        MyObject.myChar.NowData = DateTime.Now.ToString();
        // Saves only the slot given by _num, which is why Start calls this method once per slot.
        MyObject.myChar.SaveDungeonTime(_num);
    }
}
